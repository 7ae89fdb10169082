/*
 * Each frame, derives boolean flags in the scene's user data from other flags, using the entries
 * in infos. An And entry sets every value flag true only when all its key flags are true, with
 * missing keys read as false. An Or entry sets them true when any key is true. Otherwise the value
 * flags are written false, so a value set elsewhere is overwritten while the condition fails.
 * Types other than And and Or change nothing.
 */
using UnityEngine;

public class GameFlags : MonoBehaviour
{

    public FlagInfo[] infos;

	// Update is called once per frame
	void Update ()
    {
        foreach(FlagInfo info in infos)
        {
            switch(info.type)
            {
                case FlagType.And:
                    {
                        // Starts true, so an And entry with no keys sets its values true.
                        bool boolResult = true;
                        // Counts keys read as false. For example, keys A true, B false and C false
                        // give 2.
                        int falseCount = 0;
                        for (int i = 0; i < info.keys.Length; ++i)
                        {
                            bool value = ProgressSingleton.SceneUserData.GetBool(info.keys[i], false);
                            boolResult = boolResult && value;

                            if (false == value)
                                ++falseCount;
                        }

                        if (boolResult)
                        {
                            for (int i = 0; i < info.values.Length; ++i)
                            {
                                ProgressSingleton.SceneUserData.SetBool(info.values[i], true);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < info.values.Length; ++i)
                            {
                                ProgressSingleton.SceneUserData.SetBool(info.values[i], false);
                            }
                        }

                        // Runs whatever the result, so each key's "_Count" entry is refreshed
                        // every frame and is 0 when all keys are true.
                        for (int i = 0; i < info.keys.Length; ++i)
                            ProgressSingleton.SceneUserData.SetInt(info.keys[i]+ "_Count", falseCount);
                    }
                    break;
                case FlagType.Or:
                    {
                        // Starts false, so an Or entry with no keys sets its values false.
                        bool boolResult = false;
                        for (int i = 0; i < info.keys.Length; ++i)
                        {
                           boolResult |= ProgressSingleton.SceneUserData.GetBool(info.keys[i], false);
                        }

                        if (boolResult)
                        {
                            for (int i = 0; i < info.values.Length; ++i)
                            {
                                ProgressSingleton.SceneUserData.SetBool(info.values[i], true);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < info.values.Length; ++i)
                            {
                                ProgressSingleton.SceneUserData.SetBool(info.values[i], false);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
