/*
 * Edit-mode tool that lays ColorsModel's colour list out as a grid of block objects under this
 * transform and writes the blocks' current colours back to a JSON file. LoadColors must run first
 * because it fills colorsList and objectsList, which SaveColors reads. ClearContent removes
 * earlier blocks before each new layout.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class BlockColorsListController : MonoBehaviour
{
    public GameObject blockColorObject;

    public List<BlockColor> colorsList;

    public List<BlockColorObjectController> objectsList;

    [Range(1, 100)]
    public int rows = 1;
    [Range(1, 100)]
    public int columns = 1;

    public void LoadColors()
    {
        ColorsModel.ExtractColorCollection();
        colorsList = ColorsModel.colorsList;
        objectsList = new List<BlockColorObjectController>();

        ClearContent();

        Vector3 scale = new Vector3(1, 1, 1);

        for (int i = 1; i <= rows; i++)
        {
            for (int j = 1; j <= columns; j++)
            {
                // Row-major index from the 1-based loops: with 4 columns, row 2 column 1 gives 1 +
                // 4 - 1 = 4. Once the list runs out, return leaves both loops, so the last row may
                // be only partly filled.
                var index = j + ((i - 1) * columns) - 1;

                if (index >= colorsList.Count)
                {
                    return;
                }

                // The column becomes x and the row becomes y, both starting at 1 in local space.
                Vector2 pos = new Vector2(j, i);
                var color = colorsList[index];

                GameObject newObject = Instantiate(blockColorObject);
                newObject.SetActive(true);
                newObject.transform.SetParent(transform);
                newObject.transform.localPosition = pos;
                newObject.transform.localScale = scale;

                BlockColorObjectController objectController = newObject.GetComponent<BlockColorObjectController>();
                objectController.SetData(color);
                objectsList.Add(objectController);
            }
        }
    }

    public void SaveColors()
    {
        // colorsList stays null until LoadColors has run, so nothing is written before a load.
        if (colorsList == null)
        {
            return;
        }

        ColorsCollection colorsCollection = new ColorsCollection();

        for(int i = 0; i < objectsList.Count; i++)
        {
            BlockColorObjectController objectController = objectsList[i];
            colorsCollection.Colors.Add(objectController.GetData());
        }

        string jsonData = JsonUtility.ToJson(colorsCollection, true);

        // FileMode.Create replaces any existing file at that path.
        using (FileStream stream = new FileStream(ColorsModel.EditorColorsListPath, FileMode.Create))
        {
            using (StreamWriter writer = new StreamWriter(stream))
            {
                Debug.Log("Writing new colors list: " + jsonData);
                writer.Write(jsonData);
            }
        }
    }

    void ClearContent()
    {
        int index = 0;
        for (int i = index; i < this.transform.childCount; i++)
        {
            Transform child = this.transform.GetChild(i);
            if (child.gameObject.activeSelf && child.gameObject.GetComponent<BlockColorObjectController>())
            {
                child.SetParent(null);
                DestroyImmediate(child.gameObject);
                child = null;
                // Detaching a child shifts later children down one index, so i steps back to check
                // the same slot again. Inactive children and children without the controller are
                // kept.
                i--;
            }
        }
    }
}
