/*
 * Spawns the Io player here when the scene is entered through this entry id, or when no entry has
 * been saved yet (Entry is -1). In the second case it also records this entry, saves progress and
 * sets `first`, which is the only gate for Update. Update then plays a title banner for `text`.
 * One character appears every 0.3 seconds while the next one fades in, and afterwards the whole
 * line and its three-part backing strip fade out over five seconds. The GUI objects are created
 * only on that first-visit path, so Update never touches them otherwise.
 */
using Extensions;
using UnityEngine;

public class BossEntryLogic : MonoBehaviour
{
    public int entryId;
    public string text = string.Empty;

    private Unifier unifier;
    private GUITextEx guiTextEx1;
    private GUITextEx guiTextEx2;
    private GUIVertices guiVertices;
    /// <summary>
    /// Seconds since the banner started; it only advances while `first` is true.
    /// </summary>
    private float timer;
    private bool first;

    private const float INTERVAL_PER_CHAR = 0.3f;
    private const float AFTER_EFFECT = 5f;

    private void Awake()
    {
        if (ProgressSingleton.EnterScene(entryId))
        {
            InputSingleton.layer = InputSingleton.PLAYER_LAYER;
            Instantiate(Resources.Load("General/Charactors/Players/Io/Io"), transform.position, Quaternion.identity);
        }
        else if (ProgressSingleton.GameData.Entry == -1)
        {
            InputSingleton.layer = InputSingleton.PLAYER_LAYER;
            Instantiate(Resources.Load("General/Charactors/Players/Io/Io"), transform.position, Quaternion.identity);
            ProgressSingleton.GameData.Entry = entryId;
            ProgressSingleton.Save();
            first = true;
            guiTextEx1 = GUITextEx.CreateGUIText(gameObject, string.Empty, Vector2.zero, 0.125f, 0.96f);
            guiTextEx2 = GUITextEx.CreateGUIText(gameObject, string.Empty, Vector2.zero, 0.125f, 0.96f);
            guiVertices = GUIVertices.CreateGUITexture(gameObject, Resources.Load<Texture>("General/Commons/Entry/res/StageEntryTexture"), 0.95f);
        }
    }

    private void Update()
    {
        if (first)
        {
            timer += Time.deltaTime;
            Vector2 extent = guiTextEx1.GetTextExtent(text);
            guiVertices.Clear();
            // The strip is three quads taking the left, middle and right thirds of the texture,
            // with extent e. The caps cover -1.1e to -0.3e and 0.3e to 1.1e, and the middle covers
            // -0.3e to 0.3e, so the strip is centred and 2.2 times the text width.
            guiVertices.AddRectangle(GraphicsSingleton.Transpose(new Rect(-extent.x / 2 - extent.x * 0.6f, -0.32f, extent.x * 0.8f, 0.1f), Side2D.Center), new Rect(0, 0, 1 / 3f, 1));
            guiVertices.AddRectangle(GraphicsSingleton.Transpose(new Rect(-extent.x / 2 + extent.x * 0.2f, -0.32f, extent.x * 0.6f, 0.1f), Side2D.Center), new Rect(1 / 3f, 0, 1 / 3f, 1));
            guiVertices.AddRectangle(GraphicsSingleton.Transpose(new Rect(-extent.x / 2 + extent.x * 0.8f, -0.32f, extent.x * 0.8f, 0.1f), Side2D.Center), new Rect(2 / 3f, 0, 1 / 3f, 1));

            // The typing phase lasts Length * 0.3 seconds; for example, a ten-character text types
            // for three seconds. An empty text goes straight to the fade branch.
            if (timer < text.Length * INTERVAL_PER_CHAR)
            {
                // Worked example: at timer 0.75, count is 2 and alpha is 0.5, so two characters
                // are fully shown and the third is at half opacity. The phase condition keeps
                // count below Length, so Substring(count, 1) stays in range.
                int count = Mathf.FloorToInt(timer / INTERVAL_PER_CHAR);
                float alpha = (timer - INTERVAL_PER_CHAR * count) / INTERVAL_PER_CHAR;
                string shownText = text.Substring(0, count);
                string nextChar = text.Substring(count, 1);
                Vector2 shownExtent = guiTextEx1.GetTextExtent(shownText);
                guiTextEx1.position = GraphicsSingleton.Transpose(new Vector2(-extent.x / 2f, -0.35f), Side2D.Center);
                guiTextEx1.text = shownText;
                // The fading character is placed at the end of the shown prefix, so it lines up
                // with the text already drawn.
                guiTextEx2.position = GraphicsSingleton.Transpose(new Vector2(-extent.x / 2f + shownExtent.x, -0.35f), Side2D.Center);
                guiTextEx2.text = nextChar;
                guiTextEx2.color = new Color(1, 1, 1, alpha);
                guiVertices.color = Color.white;
            }
            else
            {
                guiTextEx1.position = GraphicsSingleton.Transpose(new Vector2(-guiTextEx1.GetTextExtent(text).x / 2, -0.35f), Side2D.Center);
                guiTextEx1.text = text;
                guiTextEx2.text = string.Empty;
                // delta counts seconds since typing finished; at delta 2.5 the alpha is 0.5.
                float delta = timer - text.Length * INTERVAL_PER_CHAR;
                if (delta < AFTER_EFFECT)
                {
                    guiTextEx1.color = new Color(1, 1, 1, 1 - delta / AFTER_EFFECT);
                    guiTextEx2.color = new Color(1, 1, 1, 1 - delta / AFTER_EFFECT);
                }
                guiVertices.color = new Color(1, 1, 1, 1 - delta / AFTER_EFFECT);
            }
        }
    }
}
