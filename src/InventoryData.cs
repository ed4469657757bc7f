/*
 * Backs one inventory slot in the UI: it holds the item's name, price, count and slot number, and
 * writes changes to the child Text labels. Its count and plus buttons open ShopManager for this
 * slot, and its use button hands the slot to InventoryRenewal.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//====================================================================
// 인벤토리 개별 넘버 붙는 정보부분 
//====================================================================
public class InventoryData : MonoBehaviour
{
    public string ItemName;
    public int ItemNum;
    public int ItemPrice;
    public int ItemInherence;
    public GameObject ShopManager;
    public Transform ItemNumImage;
    Transform ItemPlusImage;
    Transform ItemUseImage;
    GameObject Parentobj;

    private void Start()
    {
        // Children are found by name, so renaming Item_Plus or Item_Use in the hierarchy breaks
        // the listeners below.
        ItemPlusImage = gameObject.transform.Find("Item_Plus");
        ItemUseImage = gameObject.transform.Find("Item_Use");
        // The listener reads the slot's fields at click time, so later ItemSetName or ItemSetPrice
        // calls are reflected.
        ItemNumImage.GetComponent<Button>().onClick.AddListener(delegate
        {
            OnLoadShop(ItemInherence, ItemName, ItemPrice);
        });
        ItemPlusImage.GetComponent<Button>().onClick.AddListener(delegate
        {
            OnLoadShop(ItemInherence, ItemName, ItemPrice);
        });
        ItemUseImage.GetComponent<Button>().onClick.AddListener(delegate
        {
            ItemUse();
        });
        Parentobj = this.transform.parent.gameObject;
    }

    public void OnLoadShop(int Num, string Name, int Price)
    {
        ShopManager.GetComponent<ShopManager>().onOpenShop(Num, Name, Price);
    }

    /// <summary>
    /// Adds a delta, while ItemSetNum sets an absolute count.
    /// </summary>
    public void ItemUpdate(int num)
    {
        ItemNum += num;
        ItemNumImage.Find("Item_Num").GetComponent<Text>().text = ItemNum.ToString();
    }

    public void ItemUse()
    {
        // A click on a slot with zero items does nothing.
        if (ItemNum == 0)
        {
            return;
        }
        InventoryRenewal.instance.Btn_Use(ItemInherence, ItemNum);
    }

    public void ItemSetName(string name)
    {
        ItemName = name;
        transform.Find("Item_Name").GetComponent<Text>().text = name;
    }

    public void ItemSetPrice(int Price)
    {
        ItemPrice = Price;
    }

    public void ItemSetNum(int Num)
    {
        // The label is rewritten only when the count actually changes.
        if (ItemNum != Num)
        {
            ItemNum = Num;
            ItemNumImage.Find("Item_Num").GetComponent<Text>().text = ItemNum.ToString();
        }
    }
}
