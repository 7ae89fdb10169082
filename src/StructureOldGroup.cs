/*
 * One group of old records: two leading records plus an array of records.
 */
using UnityEngine;

public class StructureOldGroup
{
	public StructureOldInfo first;
	public StructureOldInfo last;
	public StructureOldInfo[] infos;
}
