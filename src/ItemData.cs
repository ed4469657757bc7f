/*
 * Asset holding an item's name, number and amount as editor-set data.
 */
using UnityEngine;

public class ItemData : ScriptableObject
{
    [Header ("Info")]
    public string Name;
    public int Item_num;
    public int Item_amount;
}
