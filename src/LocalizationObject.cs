/*
 * ScriptableObject asset, created from the asset menu, that holds per-language tables; the list is
 * hidden from the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Localization Resource")]
public class LocalizationObject : ScriptableObject
{
    [HideInInspector] public List<Languages> LocalizationList;
}
