/*
 * Shows the player's life as a ring sprite and the level as an on-screen number. It tracks a
 * displayed life and level (`preLife`, `preLevel`) against ProgressSingleton.StageData. When the
 * level drops, it plays a two-second breaking animation. When the level rises, it pulses the
 * number for two seconds. Otherwise it eases the displayed life toward the real value and keeps
 * the ring visible for `afterEffect` seconds after each change.
 */
using UnityEngine;

public class NaoLifeRingLogic : MonoBehaviour {
    private TextureCell textureCell;
    private GUINumber guiNumberEx;

    private float breakingTimer;
    private float levelupTimer;
    private float preLife;
    private float preLevel;
    private float afterEffect = 3.0f;
    private float timer = 5.0f;

    private AudioClip breakClip;

    /// <summary>
    /// Maps `preLife` (0..1) to one of 64 cells, `floor(preLife*63)`, taking 8 per row in rows 8–15
    /// of the 16×16 grid. For example, 0.5 gives 31, which is column 7, row 11.
    /// </summary>
    private void Reflect() {
        int life = Mathf.FloorToInt(preLife * 63);
        textureCell.horizontalIndex = life % 8;
        textureCell.verticalIndex = 8 + life / 8;
    }

    /// <summary>
    /// Reflect runs here before Start has read the real life, so it first shows the cell for
    /// `preLife` = 0.
    /// </summary>
    void Awake() {
        textureCell = TextureCell.Attach(gameObject);
        textureCell.horizontalCount = 16;
        textureCell.verticalCount = 16;
        guiNumberEx = GUINumber.CreateGUINumber(
            gameObject, string.Empty,
            GraphicsSingleton.WorldToScreen(transform.position + Vector3.up * 0.5f),
            0.12f, 0.9f);
        guiNumberEx.centered = true;
        guiNumberEx.enabled = true;
        breakClip = Resources.Load<AudioClip>("General/Charactors/Players/Io/res/LifeRingSound");
        Reflect();
    }

    /// <summary>
    /// Copying the real life and level here keeps the ring from animating up from zero, or firing a
    /// level change, on the first frame.
    /// </summary>
    void Start() {
        preLife = ProgressSingleton.StageData.Life;
        preLevel = ProgressSingleton.StageData.Level;
        Reflect();
    }

    void Update() {
        // The break animation takes priority over the level-up animation. Both are started only
        // from the idle branch, so only one can run at a time.
        if(breakingTimer > 0) {
            guiNumberEx.enabled = true;
            guiNumberEx.size = 0.12f;
            textureCell.horizontalCount = 8;
            textureCell.verticalCount = 8;
            transform.localScale = new Vector3(1, 1, 0);
            // The frame runs from 0 to 15 as `breakingTimer` falls from 2 to 0. For example, 1.0
            // gives 15 − 7 = 8. The grid switches to 8×8 here, and the row is `frame/4`.
            int frame = 15 - Mathf.FloorToInt(breakingTimer * 7.5f);
            // From frame 8 on, the number shows the new level. Columns 0–3 are used, except at
            // level 0, which keeps using columns 4–7.
            if(frame > 7) {
                preLevel = ProgressSingleton.StageData.Level;
                guiNumberEx.text = preLevel.ToString();
                textureCell.horizontalIndex = ProgressSingleton.StageData.Level == 0 ? 4 + frame % 4 : frame % 4;
            }
            else {
                guiNumberEx.text = preLevel.ToString();
                textureCell.horizontalIndex = 4 + frame % 4;
            }
            textureCell.verticalIndex = frame / 4;

            preLife = ProgressSingleton.StageData.Life;
            breakingTimer -= Time.deltaTime;
        }
        else if(levelupTimer > 0) {
            guiNumberEx.enabled = true;
            // The number switches to the new level when the timer passes 1, which is the moment
            // the pulse is largest.
            if(levelupTimer < 1f) preLevel = ProgressSingleton.StageData.Level;
            guiNumberEx.text = preLevel.ToString();
            // The size peaks at 0.16 when `levelupTimer` is 1 and is 0.12 at both ends.
            guiNumberEx.size = 0.12f + 0.04f * (1f - Mathf.Abs(levelupTimer - 1f));
            preLife = ProgressSingleton.StageData.Life;
            levelupTimer -= Time.deltaTime;
        }
        else {
            guiNumberEx.enabled = false;
            guiNumberEx.size = 0.12f;
            textureCell.horizontalCount = 16;
            textureCell.verticalCount = 16;
            transform.localScale = new Vector3(0.5f, 0.5f, 0);
            if(Mathf.Abs(ProgressSingleton.StageData.Life - preLife) > 0.0001) {
                // The displayed life moves at most 1.5 per second, so a drop from 1 to 0 takes
                // about 0.67 s. Resetting `timer` keeps the ring visible for 3 s after the last
                // change.
                preLife += Mathf.Clamp(ProgressSingleton.StageData.Life - preLife, -1.5f * Time.deltaTime, 1.5f * Time.deltaTime);
                Reflect();
                timer = afterEffect;
            }

            guiNumberEx.text = preLevel.ToString();
            // The level is compared only in this idle branch. During the break animation,
            // `preLevel` catches up to the real level.
            if(preLevel > ProgressSingleton.StageData.Level) {
                SoundSingleton.Play(breakClip);
                breakingTimer = 2.0f;
            }
            if(preLevel < ProgressSingleton.StageData.Level) levelupTimer = 2.0f;
        }
        guiNumberEx.position = GraphicsSingleton.WorldToScreen(transform.position + Vector3.down * 0.1f);
        // The ring is drawn only while `timer` is positive, which starts at 5 s and is reset by
        // life changes.
        renderer.enabled = false;
        if(timer > 0) {
            timer -= Time.deltaTime;
            renderer.enabled = true;
        }
    }
}
