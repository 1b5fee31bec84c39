/*
 * Shows one BlockColor as a tinted sprite with its level as text, and reads colour edits back from
 * the sprite, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BlockColorObjectController : MonoBehaviour
{
    public SpriteRenderer blockImage;
    public TextMesh levelText;
    private BlockColor data;

    void Start()
    {
        
    }

    public void SetData(BlockColor value)
    {
        data = value;
        UpdateUI();
    }

    public BlockColor GetData()
    {
        // Without SetData, the level must parse as an int from the text.
        if (data == null)
        {
            data = new BlockColor(int.Parse(levelText.text), ColorsModel.ColorToHex(blockImage.color));
        }

        data.SetColorValue(blockImage.color);
        return data;
    }

    void UpdateUI()
    {
        blockImage.color = data.GetUnityColor();
        levelText.text = data.Level.ToString();
    }
}
