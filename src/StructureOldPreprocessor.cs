/*
 * Converts a binary TextAsset of old structure records into Structure values. ReadOldStructures
 * reads each group through ReadOldGroup and ReadOldInfo, then flattens the groups' infos arrays in
 * file order through ExportOldInfo. The first and last records are read to advance the stream but
 * are not exported.
 */
using UnityEngine;
using System.IO;

public class StructureOldPreprocessor : MonoBehaviour
{
	public TextAsset body;
	
	/// <summary>
	/// Copies the position and maps type to a layer; a type outside the seven cases leaves layer
	/// unassigned, and id and masks are dropped.
	/// </summary>
	Structure ExportOldInfo(StructureOldInfo info)
	{
		Structure structure;
		
		structure = new Structure();
		structure.x = info.x;
		structure.y = info.y;
		structure.z = info.z;
		
		switch (info.type)
		{
		case StructureType.Floor: structure.layer = (int)StructureLayer.Floor; break;
		case StructureType.BSlope: structure.layer = (int)StructureLayer.BSlope; break;
		case StructureType.FSlope: structure.layer = (int)StructureLayer.FSlope; break;
		case StructureType.LSlope: structure.layer = (int)StructureLayer.LSlope; break;
		case StructureType.RSlope: structure.layer = (int)StructureLayer.RSlope; break;
		case StructureType.Road: structure.layer = (int)StructureLayer.Road; break;
		case StructureType.Water: structure.layer = (int)StructureLayer.Water; break;
		}
		
		return structure;
	}
	
	/// <summary>
	/// Each record is six little-endian Int32 values (24 bytes); id is not stored and stays 0.
	/// </summary>
	StructureOldInfo ReadOldInfo(BinaryReader reader)
	{
		StructureOldInfo info;
		
		info = new StructureOldInfo();
		info.x = reader.ReadInt32();
		info.y = reader.ReadInt32();
		info.z = reader.ReadInt32();
		info.type = (StructureType)reader.ReadInt32();
		info.topNeighbors = reader.ReadInt32();
		info.neighbors = reader.ReadInt32();
		
		return info;
	}
	
	/// <summary>
	/// Layout: first record, last record, an Int32 count, then that many records.
	/// </summary>
	StructureOldGroup ReadOldGroup(BinaryReader reader)
	{
		StructureOldGroup group;
		
		group = new StructureOldGroup();
		group.first = new StructureOldInfo();
		group.first = ReadOldInfo(reader);
		group.last = new StructureOldInfo();
		group.last = ReadOldInfo(reader);
		group.infos = new StructureOldInfo[reader.ReadInt32()];
		for (int i = 0; i < group.infos.Length; i++)
		{
			group.infos[i] = ReadOldInfo(reader);
		}
		
		return group;
	}
	
	/// <summary>
	/// The first pass reads all groups and sums their counts to size the result, and the second
	/// pass copies the records in order; groups of 3 and 5 give 8 structures at indices 0-2, then
	/// 3-7. A null body yields an empty array, and a truncated body throws EndOfStreamException.
	/// </summary>
	public Structure[] ReadOldStructures()
	{
		int count;
		
		if (body == null)
		{
			return new Structure[0];
		}
		
		count = 0;
		using (MemoryStream stream = new MemoryStream(body.bytes))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				StructureOldGroup[] groups = new StructureOldGroup[reader.ReadInt32()];
				for (int i = 0; i < groups.Length; i++)
				{
					groups[i] = ReadOldGroup(reader);
					count += groups[i].infos.Length;
				}
				
				int n = 0;
				Structure[] structures = new Structure[count];

				for (int i = 0; i < groups.Length; i++)
				{
					for (int j = 0; j < groups[i].infos.Length; j++)
					{
						structures[n] = ExportOldInfo(groups[i].infos[j]);
						n++;
					}
				}
				
				return structures;
			}
		}
	}
}
