/*
 * Loads block data into a StructureBuffer made of physics infos, renderer infos and a flowWater
 * flag. ReadBuffer decompresses a GZip asset and reads the physics records, then the renderer
 * records with their cells, then one bool. When no asset is assigned, ReadBuffer returns empty
 * arrays in play mode, or in the editor builds the buffer through StructurePreprocessor. The
 * public properties cache the loaded buffer during play but reload it on every access in the
 * editor.
 */
using UnityEngine;
using System.Diagnostics;
using System.IO;

/// <summary>
/// 方块数据
/// </summary>
public class StructureBuffer
{
    public StructurePhysicsInfo[] physicsInfos;
    public StructureRendererInfo[] rendererInfos;

    /// <summary>
    /// Set by StructurePreprocessor.CreateBuffer, or read from the final bool of the compressed
    /// buffer.
    /// </summary>
    public bool flowWater;
}

/// <summary>
/// 方块数据读取器
/// </summary>
public class StructureProcessor : MonoBehaviour
{
    #region Buffer

    /// <summary>
    /// GZip-compressed binary buffer; when null, ReadBuffer uses the fallback described there.
    /// </summary>
    public TextAsset buffer;

    /// <summary>
    /// Writes three Int32s in x, y, z order, 12 bytes; ReadVector3 reads them back in the same
    /// order.
    /// </summary>
    public void WriteVector3(BinaryWriter writer, IntVector3 v)
    {
        writer.Write(v.x);
        writer.Write(v.y);
        writer.Write(v.z);
    }

    public IntVector3 ReadVector3(BinaryReader reader)
    {
        return new IntVector3()
        {
            x = reader.ReadInt32(),
            y = reader.ReadInt32(),
            z = reader.ReadInt32()
        };
    }

    /// <summary>
    /// Max is written before min, 24 bytes in all; ReadBounds must keep that order.
    /// </summary>
    public void WriteBounds(BinaryWriter writer, IntBounds bounds)
    {
        WriteVector3(writer, bounds.max);
        WriteVector3(writer, bounds.min);
    }

    public IntBounds ReadBounds(BinaryReader reader)
    {
        return new IntBounds()
        {
            max = ReadVector3(reader),
            min = ReadVector3(reader),
        };
    }

    public StructureBuffer ReadBuffer()
    {
        // In play mode a missing buffer logs an error and returns empty arrays with flowWater
        // false. In the editor it is built from the raw assets, which requires a
        // StructurePreprocessor on the same GameObject.
        if (buffer == null)
        {
            if (Application.isPlaying) {
                UnityEngine.Debug.LogError("No Buffer!");
                return new StructureBuffer() { physicsInfos = new StructurePhysicsInfo[0], rendererInfos = new StructureRendererInfo[0] };
            }
            else
            {
                StructurePreprocessor preprocessor = gameObject.GetComponent<StructurePreprocessor>();
                return preprocessor.CreateBuffer();
            }
        }

        // The asset bytes are decompressed with Ionic.Zlib GZip and then read as binary: physics
        // count and records, renderer count and records, then one flowWater bool.
        using (var stream = new MemoryStream(buffer.bytes))
        using (var gzip = new Ionic.Zlib.GZipStream(stream, Ionic.Zlib.CompressionMode.Decompress))
        using (var reader = new BinaryReader(gzip))
        {
            var result = new StructureBuffer();

            var count = reader.ReadInt32();
            var infos = new StructurePhysicsInfo[count];
            for (int i = 0; i < count; i++)
            {
                // Each physics record is a shape Int32 plus bounds, 4 + 24 = 28 bytes before
                // compression.
                StructurePhysicsInfo info;
                info.shape = (StructureShape)reader.ReadInt32();
                info.area = ReadBounds(reader);
                infos[i] = info;
            }
            result.physicsInfos = infos;

            count = reader.ReadInt32();
            var rendererInfos = new StructureRendererInfo[count];
            for (int i = 0; i < count; i++)
            {
                var rendererInfo = new StructureRendererInfo();
                rendererInfo.area = ReadBounds(reader);
                // next is stored as read; StructurePreviewer draws only the infos whose next is
                // negative.
                rendererInfo.next = reader.ReadInt32();
                rendererInfo.period = reader.ReadSingle();

                var length = reader.ReadInt32();
                var cells = new StructureRendererCell[length];
                for (int j = 0; j < length; j++)
                {
                    // A cell is nine Int32s (shape, side, three position values, four indices), 36
                    // bytes, so a renderer info with 3 cells takes 24 + 4 + 4 + 4 + 3×36 = 144
                    // bytes.
                    StructureRendererCell cell;
                    cell.shape = (StructureShape)reader.ReadInt32();
                    cell.side = (RenderSide)reader.ReadInt32();
                    cell.position = ReadVector3(reader);
                    cell.index1 = reader.ReadInt32();
                    cell.index2 = reader.ReadInt32();
                    cell.index3 = reader.ReadInt32();
                    cell.index4 = reader.ReadInt32();
                    cells[j] = cell;
                }
                rendererInfo.cells = cells;
                rendererInfos[i] = rendererInfo;
            }
            result.rendererInfos = rendererInfos;
            result.flowWater = reader.ReadBoolean();

            return result;
        }
    }

    #endregion

    /// <summary>
    /// Play-mode cache, filled by the first property access and then reused; edit mode never reads
    /// or fills it.
    /// </summary>
    StructureBuffer loaded;

    /// <summary>
    /// During play each getter goes through the cache, but in the editor it calls ReadBuffer on
    /// every access, so each read decompresses or rebuilds everything and reading two properties
    /// does two full loads.
    /// </summary>
    public bool flowWater
    {
        get
        {
            if (Application.isPlaying)
            {
                if (loaded == null)
                {
                    loaded = ReadBuffer();
                }
                return loaded.flowWater;
            }
            else
            {
                return ReadBuffer().flowWater;
            }
        }
    }

    public StructurePhysicsInfo[] physicsInfos
    {
        get
        {
            if (Application.isPlaying)
            {
                if (loaded == null)
                {
                    loaded = ReadBuffer();
                }
                return loaded.physicsInfos;
            }
            else
            {
                return ReadBuffer().physicsInfos;
            }
        }
    }

    public StructureRendererInfo[] rendererInfos
    {
        get
        {
            if (Application.isPlaying)
            {
                if (loaded == null)
                {
                    loaded = ReadBuffer();
                }
                return loaded.rendererInfos;
            }
            else
            {
                return ReadBuffer().rendererInfos;
            }
        }
    }

    /// <summary>
    /// Reports only the two array lengths; in edit mode it loads one fresh buffer and takes both
    /// counts from it.
    /// </summary>
    public StructureBufferInfo bufferInfo
    {
        get
        {
            if (Application.isPlaying)
            {
                if (loaded == null)
                {
                    loaded = ReadBuffer();
                }

                return new StructureBufferInfo()
                {
                    physicsCount = loaded.physicsInfos.Length,
                    rendererCount = loaded.rendererInfos.Length,
                };
            }
            else
            {
                StructureBuffer buffer = ReadBuffer();
                return new StructureBufferInfo()
                {
                    physicsCount = buffer.physicsInfos.Length,
                    rendererCount = buffer.rendererInfos.Length,
                };
            }
        }
    }
}
