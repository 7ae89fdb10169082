/*
 * Keeps game progress in the store behind IOSingleton under three roots. Root/Stage holds the
 * current stage run, Root/Game the playthrough, and Root/Record best results that outlive a
 * deleted playthrough. EnterStage seeds the stage keys. ExitStage or CancelRestart folds them into
 * game and record keys, wipes Root/Stage and leaves an ExitInfo summary, and FinishGame derives
 * the clear rank. Nested classes give typed access to these keys, while SceneUserData keeps
 * unsaved values in dictionaries on a temporary object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Summary of one stage exit. Its flags are true only for what changed on this exit, such as a
/// first clear or a new time record.
/// </summary>
public class ExitInfo
{
	public ExitState State;
	public int Stage;
	public bool Cleared;
	public bool LevelRecorded1;
	public bool LevelRecorded2;
	public bool LevelRecorded3;
	public bool TimeRecorded;
	public float TimeResult;
	public float PreTimeRecord;
}

public class ProgressSingleton : MonoBehaviour
{

	/// <summary>
	/// Entry code of a stage's start point. EnterStage stores it so the stage's first scene spawns
	/// there.
	/// </summary>
	public const int START_ENTRY		= -1;

	private static ExitInfo info = null;
	
	public static void Save()
	{
		IOSingleton.Save();
	}

	public static void ExitScene(string scene, int entry)
	{
		GameData.Entry = entry;
		GameData.Scene = scene;

		IOSingleton.Save();
	}
	
	/// <summary>
	/// Tells whether the spawn point with this entry code should be used. In the saved scene only
	/// the saved entry matches, and in any other scene entry 0 is the fallback. For example, after
	/// EnterStage with scene S and loading S, only the START_ENTRY point returns true.
	/// </summary>
	public static bool EnterScene(int entry)
	{
		if (Application.loadedLevelName == GameData.Scene)
		{
			bool isMatch = entry == GameData.Entry;

			// When the start entry matches, it is stored again and saved, so a save is written
			// once the stage scene has loaded.
			if (entry == START_ENTRY && isMatch)
			{
				GameData.Entry = entry;
				Save();
			}

			return isMatch;
		}

		return entry == 0;
	}

	public static void EnterStage(int stage, string scene)
	{
		IOSingleton.WriteInt("Root/Game/PlayState", (int) PlayState.Init);
		IOSingleton.WriteInt("Root/Stage/Stage", stage);
		IOSingleton.WriteFloat("Root/Stage/Life", 1.0f);
		// Level flags start from the stage's permanent record, so levels gained on an earlier
		// clear already count as held.
		IOSingleton.WriteBool("Root/Stage/Level/1", GameData.HasLevel(stage, 1));
		IOSingleton.WriteBool("Root/Stage/Level/2", GameData.HasLevel(stage, 2));
		IOSingleton.WriteBool("Root/Stage/Level/3", GameData.HasLevel(stage, 3));
		GameData.Entry = START_ENTRY;
		GameData.Scene = scene;

		IOSingleton.Save();
	}

	public static void ExitStage()
	{
		ExitInfo info = new ExitInfo();

		info.State = ExitState.Cleared;
		IOSingleton.WriteInt("Root/Game/PlayState", (int) PlayState.Finished);
		// Every Root/Stage value must be read before the ClearAll below wipes that root.
		int curStage = IOSingleton.ReadInt("Root/Stage/Stage", 0);
		info.Stage = curStage;

		// Cleared in the summary is true only on the first clear of this stage.
		if (!IOSingleton.ReadBool("Root/Game/Stage" + curStage + "/Cleared", false))
		{
			info.Cleared = true;
			IOSingleton.WriteBool("Root/Game/Stage" + curStage + "/Cleared", true);
		}

		info.PreTimeRecord = IOSingleton.ReadFloat("Root/Record/Stage" + curStage + "/TimeRecord", float.NaN);
		info.TimeResult = IOSingleton.ReadFloat("Root/Stage/Time", float.NaN);

		// A missing time reads as NaN and sets no record. Otherwise a first time or a faster one
		// wins: with a record of 120 and a result of 95, 95 is stored.
		if (!float.IsNaN(info.TimeResult))
		{
			if (float.IsNaN(info.PreTimeRecord) || info.PreTimeRecord > info.TimeResult)
			{
				info.TimeRecorded = true;
				IOSingleton.WriteFloat("Root/Record/Stage" + curStage + "/TimeRecord", info.TimeResult);
			}
		}

		// Each level flag is copied to the record only when newly gained. LevelRecord counts old
		// and new together, so level 1 held before plus level 2 gained now stores 2.
		int countLevel = 0;

		bool preLevel1 = IOSingleton.ReadBool("Root/Game/Stage" + curStage + "/Level/1", false);
		bool lastLevel1 = IOSingleton.ReadBool("Root/Stage/Level/1", false);

		if (!preLevel1 && lastLevel1)
		{
			IOSingleton.WriteBool("Root/Game/Stage" + curStage + "/Level/1", true);
			info.LevelRecorded1 = true;
		}
		if (preLevel1 || lastLevel1)
		{
			countLevel++;
		}

		bool preLevel2 = IOSingleton.ReadBool("Root/Game/Stage" + curStage + "/Level/2", false);
		bool lastLevel2 = IOSingleton.ReadBool("Root/Stage/Level/2", false);

		if (!preLevel2 && lastLevel2)
		{
			IOSingleton.WriteBool("Root/Game/Stage" + curStage + "/Level/2", true);
			info.LevelRecorded2 = true;
		}
		if (preLevel2 || lastLevel2)
		{
			countLevel++;
		}

		bool preLevel3 = IOSingleton.ReadBool("Root/Game/Stage" + curStage + "/Level/3", false);
		bool lastLevel3 = IOSingleton.ReadBool("Root/Stage/Level/3", false);

		if (!preLevel3 && lastLevel3)
		{
			IOSingleton.WriteBool("Root/Game/Stage" + curStage + "/Level/3", true);
			info.LevelRecorded3 = true;
		}
		if (preLevel3 || lastLevel3)
		{
			countLevel++;
		}
		IOSingleton.WriteInt("Root/Game/Stage" + curStage + "/LevelRecord", countLevel);

		IOSingleton.ClearAll("Root/Stage");

		IOSingleton.Save();

		// The summary stays readable through exitInfo after the stage keys are gone.
		ProgressSingleton.info = info;
	}
	
	public static void ResumeGame()
	{
		IOSingleton.WriteInt("Root/Game/PlayState", (int) PlayState.Play);
		IOSingleton.WriteFloat("Root/Stage/Life", 1.0f);
		// Continuing lowers the game level by one, kept within 0 to 100. With no stored level, the
		// default 25 becomes 24.
		IOSingleton.WriteInt("Root/Game/Level",
		                     Mathf.Clamp(IOSingleton.ReadInt("Root/Game/Level", 25) - 1 , 0, 100)
				);
		IOSingleton.Save();
	}
	
	public static void GameOverGame()
	{
		IOSingleton.WriteInt("Root/Game/PlayState", (int) PlayState.Play);

		// Each game over adds a penalty, capped at 100, and resets the level to 25. Any count
		// above zero makes GameData.Penalty true, which removes a rank step in FinishGame.
		int preCount = IOSingleton.ReadInt("Root/Game/PenaltyCount", 0);
		IOSingleton.WriteInt("Root/Game/PenaltyCount", Mathf.Clamp(preCount + 1 , 0, 100));

		IOSingleton.WriteFloat("Root/Stage/Life", 1.0f);
		IOSingleton.WriteInt("Root/Game/Level",
		                     25
				);
		IOSingleton.Save();
	}
	
	public static void Restart()
	{
		IOSingleton.WriteInt("Root/Game/PlayState", (int) PlayState.Init);
		IOSingleton.Save();
	}

	public static void CancelRestart()
	{
		// Gives up the stage: the summary carries GameOver and the stage number only, and the
		// stage keys are wiped as in ExitStage.
		ExitInfo info = new ExitInfo();

		info.State = ExitState.GameOver;
		info.Stage = IOSingleton.ReadInt("Root/Stage/Stage", 0);
		IOSingleton.WriteInt("Root/Game/PlayState", (int) PlayState.Finished);
		IOSingleton.ClearAll("Root/Stage");

		IOSingleton.Save();

		ProgressSingleton.info = info;
	}

	public static void QuitGame()
	{
		IOSingleton.Save();
	}
	
	public static void Delete()
	{
		// Removes the playthrough and the current stage but keeps Root/Record, so best times and
		// rank survive.
		IOSingleton.ClearAll("Root/Stage");
		IOSingleton.ClearAll("Root/Game");
		
		IOSingleton.Save();
	}

	public static void DeleteAll()
	{
		IOSingleton.ClearAll("Root/");

		IOSingleton.Save();
	}

	public static ExitInfo exitInfo
	{
		get { return info; }
		set { info = value; }
	}

	public static void FinishGame()
	{
		// Rank rises one enum step from RankD for each condition met: no game over ever, and all
		// 15 level flags over stages 1 to 5. A further step is possible only when the result is
		// exactly RankB, for a total time under 30 minutes over stages 1 to 6.
		int recordRank = (int) ClearRank.RankD;

		if (!GameData.Penalty)
		{
			recordRank++;
		}

		int totalClearLevelCount = 0;
		for (int stage = 1; stage < 6; stage++)
		{
			for (int levelID = 1; levelID <= 3; levelID++)
			{
				if (GameData.HasLevel(stage, levelID))
				{
					totalClearLevelCount++;
				}
			}
		}
		if (totalClearLevelCount == 15)
		{
			recordRank++;
		}

		if (recordRank == (int) ClearRank.RankB)
		{
			float totalTime = 0f;
			// A stage without a time record reads as NaN, which makes the sum NaN and the
			// comparison false, so all six stages need a record for this step.
			for (int stage = 1; stage < 7; stage++)
			{
				totalTime += GameData.TimeRecord(stage);
			}
			if (totalTime < 30.0f * 60.0f)
			{
				recordRank++;
			}
		}

		// The stored rank defaults to RankE and is replaced only by a higher value.
		if (recordRank > (int) GameData.Rank)
		{
			IOSingleton.WriteInt("Root/Record/Rank", recordRank);
		}

		IOSingleton.WriteBool("Root/Game/Finished", true);
	}

	public class SceneUserData
	{
		/// <summary>
		/// Values set here live only in dictionaries on the temporary system object and never pass
		/// through IOSingleton, so they are not saved.
		/// </summary>
		private static ProgressSingletonImplementor singleton = null;

		private static void Initialize()
		{
			if (singleton == null)
			{
				singleton = SystemSingleton.temporaryObject.AddComponent<ProgressSingletonImplementor>();
			}
		}

		public static bool GetBool(string key, bool def = false)
		{
			Initialize();

			// A missing key returns def, and the Set methods overwrite without checking.
			return singleton.boolBuffer.ContainsKey(key) ? singleton.boolBuffer[key] : def;
		}
		
		public static int GetInt(string key, int def = 0)
		{
			Initialize();
			
			return singleton.intBuffer.ContainsKey(key) ? singleton.intBuffer[key] : def;
		}
		
		public static float GetFloat(string key, float def)
		{
			Initialize();
			
			return singleton.floatBuffer.ContainsKey(key) ? singleton.floatBuffer[key] : def;
		}
		
		public static string GetString(string key, string def)
		{
			Initialize();
			
			return singleton.stringBuffer.ContainsKey(key) ? singleton.stringBuffer[key] : def;
		}
		
		public static Vector3 GetVector3(string key, Vector3 def)
		{
			Initialize();
			
			return singleton.vector3Buffer.ContainsKey(key) ? singleton.vector3Buffer[key] : def;
		}
		
		public static object GetObject(string key, object def)
		{
			Initialize();
			
			return singleton.objectBuffer.ContainsKey(key) ? singleton.objectBuffer[key] : def;
		}
		
		public static void SetBool(string key, bool val)
		{
			Initialize();
			
			singleton.boolBuffer[key] = val;
		}
		
		public static void SetInt(string key, int val)
		{
			Initialize();
			
			singleton.intBuffer[key] = val;
		}
		
		public static void SetFloat(string key, float val)
		{
			Initialize();
			
			singleton.floatBuffer[key] = val;
		}
		
		public static void SetString(string key, string val)
		{
			Initialize();
			
			singleton.stringBuffer[key] = val;
		}
		
		public static void SetVector3(string key, Vector3 val)
		{
			Initialize();
			
			singleton.vector3Buffer[key] = val;
		}
		
		public static void SetObject(string key, object val)
		{
			Initialize();
			
			singleton.objectBuffer[key] = val;
		}
	}
	
	public class StageData
	{
		public static int Stage
		{
			get{ return IOSingleton.ReadInt("Root/Stage/Stage", 0); }
			set{ IOSingleton.WriteInt("Root/Stage/Stage", value); }
		}

		public static float Life
		{
			get{ return IOSingleton.ReadFloat("Root/Stage/Life", 1.0f); }
			// Stored life is kept within 0 to MaxLife.
			set{ IOSingleton.WriteFloat("Root/Stage/Life", Mathf.Clamp01(value)); }
		}
		
		public static float Time
		{
			get{ return IOSingleton.ReadFloat("Root/Stage/Time", 0.0f); }
			// Writes are clamped to 0 to MaxTime and skipped while the stored time is NaN, so once
			// NaN is stored no later write takes effect.
			set{ if (!float.IsNaN(Time)) IOSingleton.WriteFloat("Root/Stage/Time", Mathf.Clamp(value, 0.0f, MaxTime)); }
		}
		
		public static int Level
		{
			// Stored under Root/Game, the same key as GameData.Level, so it survives the ClearAll
			// of Root/Stage.
			get{ return IOSingleton.ReadInt("Root/Game/Level", 25); }
			set{ IOSingleton.WriteInt("Root/Game/Level",
				Mathf.Clamp(value, 0, 100)
			);}
		}
		
		public static float MaxLife
		{
			get{ return 1.0f; }
		}
		
		public static float MaxTime
		{
			get{ return 9999.0f; }
		}
		
		public static bool HasLevel(int id)
		{
			return IOSingleton.ReadBool("Root/Stage/Level/" + id, false);
		}
		
		public static void SetLevel(int id)
		{
			// A level id not yet held, and accepted by Utils.Within for 1 to 3, is recorded once.
			// Recording it raises the level by 5 (25 becomes 30, capped at 100) and refills life,
			// and repeat calls do nothing.
			if (!HasLevel(id) && Utils.Within(id, 1, 3))
			{
				IOSingleton.WriteBool("Root/Stage/Level/" + id, true);
				Level += 5;
				Life = MaxLife;
			}
		}
	}
	
	/// <summary>
	/// Free-form keys under Root/Stage/User, wiped with the other stage keys when a stage ends.
	/// </summary>
	public class StageUserData
	{
		public static bool ReadBool(string key, bool def){ return IOSingleton.ReadBool("Root/Stage/User/" + key, def); }
		public static void WriteBool(string key, bool val){ IOSingleton.WriteBool("Root/Stage/User/" + key, val); }
		
		public static int ReadInt(string key, int def){ return IOSingleton.ReadInt("Root/Stage/User/" + key, def); }
		public static void WriteInt(string key, int val){ IOSingleton.WriteInt("Root/Stage/User/" + key, val); }
		
		public static float ReadFloat(string key, float def){ return IOSingleton.ReadFloat("Root/Stage/User/" + key, def); }
		public static void WriteFloat(string key, float val){ IOSingleton.WriteFloat("Root/Stage/User/" + key, val); }
		
		public static string ReadString(string key, string def){ return IOSingleton.ReadString("Root/Stage/User/" + key, def); }
		public static void WriteString(string key, string val){ IOSingleton.WriteString("Root/Stage/User/" + key, val); }
	}

	public class GameData
	{
		public static PlayerType PlayerType
		{
			get{ return (PlayerType) IOSingleton.ReadInt("Root/Game/PlayerType", (int) PlayerType.Player); }
			set{ IOSingleton.WriteInt("Root/Game/PlayerType", (int) value);}
		}

		public static PlayState PlayState
		{
			// An empty store reads as Finished, the same state that ExitStage leaves.
			get{ return (PlayState) IOSingleton.ReadInt("Root/Game/PlayState", (int) PlayState.Finished); }
			set{ IOSingleton.WriteInt("Root/Game/PlayState", (int) value);}
		}
		
		public static string Scene
		{
			get{ return IOSingleton.ReadString("Root/Game/Scene", string.Empty); }
			set{ IOSingleton.WriteString("Root/Game/Scene", value);}
		}
		
		public static int Entry
		{
			get{ return IOSingleton.ReadInt("Root/Game/Entry", 0); }
			set{ IOSingleton.WriteInt("Root/Game/Entry", value);}
		}

		public static bool Cleared(int stage)
		{
			return IOSingleton.ReadBool("Root/Game/Stage" + stage + "/Cleared", false);
		}
		
		public static bool Finished
		{
			get{ return IOSingleton.ReadBool("Root/Game/Finished", false); }
		}
		
		public static int Level
		{
			get{ return IOSingleton.ReadInt("Root/Game/Level", 25); }
			set{ IOSingleton.WriteInt("Root/Game/Level",
				Mathf.Clamp(value, 0, 100)
			);}
		}

		public static int LevelRecord(int stage)
		{
			return IOSingleton.ReadInt("Root/Game/Stage" + stage + "/LevelRecord", 0);
		}
		
		public static bool HasLevel(int stage, int id)
		{
			return IOSingleton.ReadBool("Root/Game/Stage" + stage + "/Level/" + id, false);
		}

		public static float TimeRecord(int stage)
		{
			return IOSingleton.ReadFloat("Root/Record/Stage" + stage + "/TimeRecord", float.NaN);
		}
		
		public static float MaxLife
		{
			get{ return 1.0f; }
		}
		
		public static float MaxTime
		{
			get{ return 9999.0f; }
		}
		
		public static int MaxLevel
		{
			get
			{
				return 100;
			}
		}
		
		public static bool Penalty
		{
			get
			{
				return PenaltyCount > 0;
			}
		}
		
		public static int PenaltyCount
		{
			get{ return IOSingleton.ReadInt("Root/Game/PenaltyCount", 0);}
		}

		public static ClearRank Rank
		{
			get{ return (ClearRank) IOSingleton.ReadInt("Root/Record/Rank", (int) ClearRank.RankE); }
		}
	}

	/// <summary>
	/// Free-form keys under Root/Game/User, kept between stages and removed by Delete and
	/// DeleteAll.
	/// </summary>
	public class GameUserData
	{
		public static bool ReadBool(string key, bool def){ return IOSingleton.ReadBool("Root/Game/User/" + key, def); }
		public static void WriteBool(string key, bool val){ IOSingleton.WriteBool("Root/Game/User/" + key, val); }

		public static int ReadInt(string key, int def){ return IOSingleton.ReadInt("Root/Game/User/" + key, def); }
		public static void WriteInt(string key, int val){ IOSingleton.WriteInt("Root/Game/User/" + key, val); }

		public static float ReadFloat(string key, float def){ return IOSingleton.ReadFloat("Root/Game/User/" + key, def); }
		public static void WriteFloat(string key, float val){ IOSingleton.WriteFloat("Root/Game/User/" + key, val); }

		public static string ReadString(string key, string def){ return IOSingleton.ReadString("Root/Game/User/" + key, def); }
		public static void WriteString(string key, string val){ IOSingleton.WriteString("Root/Game/User/" + key, val); }
	}
}

/// <summary>
/// Holds the dictionaries behind SceneUserData. Unity runs Awake inside AddComponent on an active
/// object, so they exist by the time Initialize returns.
/// </summary>
public class ProgressSingletonImplementor : MonoBehaviour
{
	private void Awake()
	{
		boolBuffer = new Dictionary<string, bool>();
		intBuffer = new Dictionary<string, int>();
		floatBuffer = new Dictionary<string, float>();
		stringBuffer = new Dictionary<string, string>();
		vector3Buffer = new Dictionary<string, Vector3>();
		objectBuffer = new Dictionary<string, object>();
	}

	public Dictionary<string, bool> boolBuffer;
	public Dictionary<string, int> intBuffer;
	public Dictionary<string, float> floatBuffer;
	public Dictionary<string, string> stringBuffer;
	public Dictionary<string, Vector3> vector3Buffer;
	public Dictionary<string, object> objectBuffer;
}
