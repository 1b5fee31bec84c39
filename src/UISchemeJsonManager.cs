/*
 * Serializable data for JsonUtility: a collection holding a list of schemes, each an Id plus seven
 * colours as hex strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISchemeCollection
{
    public List<UIScheme> UISchemes = new List<UIScheme>();

    public List<string> GetIdsList()
    {
        List<string> idsList = new List<string>();

        // A null list yields an empty id list rather than failing.
        if(UISchemes != null)
        {
            for (int i = 0; i < UISchemes.Count; i++)
            {
                idsList.Add(UISchemes[i].Id);
            }
        }

        return idsList;
    }

    /// <summary>
    /// Replaces only the first scheme with a matching Id. An unknown Id leaves the list unchanged
    /// and is not added.
    /// </summary>
    public void UpdateScheme(UIScheme newScheme)
    {
        for(int i = 0; i < UISchemes.Count; i++)
        {
            UIScheme scheme = UISchemes[i];

            if(scheme.Id == newScheme.Id)
            {
                UISchemes[i] = newScheme;
                break;
            }
        }
    }
}

[Serializable]
public class UIScheme
{
    public string Id;
    public string BackgroundColorHex;
    public string UIElementBackgroundColorHex;
    public string UIElementShadowColorHex;
    public string TextGeneralColorHex;
    public string TextShadowColorHex;
    public string EmptyBlockColorHex;
    public string DisabledButtonColorHex;
}
