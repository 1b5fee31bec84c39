/*
 * Fills a dialog that describes one block. SetData stores the block, and UpdateUI does nothing
 * while none is set. Otherwise UpdateUI writes the block's type name, level, sprite and a fixed
 * description per type. It also applies the block's colour to the texts, the background and the
 * back button.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockTypeDialogController : MonoBehaviour {
    static BlockTypeDialogController instance;

    public Text blockTypeText;
    public Image blockBackground;
    public Text blockLevelText;
    public Text blockTypeDescription;
    public Text dialogDescriptionText;
    public Button backButton;

    private BlockData blockData;

    protected void Awake() {
        instance = this;
    }

    public static BlockTypeDialogController GetInstance() {
        return instance;
    }

    public void UpdateUI() {
        if(blockData == null) {
            return;
        }

        string blockDescriptionText = blockData.typeString;
        // Builds a rich-text title with the first letter upper case inside a size-48 tag and the
        // rest lower case; e.g. "HEAVY" becomes "<size=48>H</size>eavy". An empty typeString
        // throws at [0].
        blockDescriptionText = "<size=48>" + blockDescriptionText[0].ToString().ToUpper() 
            + "</size>" + blockDescriptionText.Substring(1).ToString().ToLower();

        blockTypeText.text = blockDescriptionText;

        blockTypeText.color = blockData.GetUnityColor();

        blockBackground.sprite = BlockResourcesController.GetInstance().GetDefaultGraphics().GetSpriteByType(blockData.type);
        blockBackground.color = blockData.GetUnityColor();

        blockLevelText.text = blockData.level.ToString();
        Color blockLevelTextColor = Color.black;
        // Level text defaults to black at 70% opacity; only obstacles switch it to the block
        // colour.
        blockLevelTextColor.a = 0.7f;

        // Types without a case keep an empty description.
        string blockTypeDescriptionText = string.Empty;
        switch (blockData.type) {
            case BlockType.STANDARD:
                blockTypeDescriptionText = "Your run of the mill Chroma block";
                break;
            case BlockType.OBSTACLE:
                blockTypeDescriptionText = "Can't form chains unless you fill it with color";
                blockLevelTextColor = blockData.GetUnityColor();
                break;
            case BlockType.HEAVY:
                blockTypeDescriptionText = "It will block your slide until you fill it with color";
                break;
            case BlockType.BOMB:
                blockTypeDescriptionText = "Fill adjacent blocks with color";
                break;
        }

        blockLevelText.color = blockLevelTextColor;

        blockTypeDescription.text = blockTypeDescriptionText;
        blockTypeDescription.color = blockData.GetUnityColor();

        dialogDescriptionText.color = blockData.GetUnityColor();

        // Needs a ButtonColorTransitionController on the back button; the colour is applied at
        // once, with no fade.
        backButton.GetComponent<ButtonColorTransitionController>().UpdateColorInstant(blockData.GetUnityColor());
    }

    public void SetData(BlockData value) {
        blockData = value;
    }
}
