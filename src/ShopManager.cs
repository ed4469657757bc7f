/*
 * Runs the purchase flow for one slot at a time. onOpenShop swaps the inventory window for the
 * shop, and PlusBtn and MinusBtn set the quantity. The buy button shows a confirm panel, and
 * confirming either posts item_buy or switches to the not-enough-money panel. After a purchase, a
 * ping fetches the new count, which is written into the slot before the view returns to the
 * inventory. Each step rebinds the Back and check buttons, so their targets depend on which panel
 * is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

//====================================================================
// 인벤토리 상점 
//====================================================================

public class ShopManager : MonoBehaviour
{
    // 인벤토리 관리
    [Header("Win_item")]
    [SerializeField]
    GameObject Win_item;
    [SerializeField]
    GameObject[] Item_Space;


    // 상점열기 창
    [Header("Win_Shop_Normal")]
    [SerializeField]
    GameObject Win_Shop;
    [SerializeField]
    Text ItemName;
    [SerializeField]
    Text ItemBuyQuantity;
    [SerializeField]
    Text ItemPriceText;
    [SerializeField]
    Transform ItemBuyBtn;
    [SerializeField]
    GameObject ItemShopObj;

    // 상점체크창
    [Header("Win_Shop_Check")]
    [SerializeField]
    Transform ItemCheckBtn;
    [SerializeField]
    GameObject ItemBuyObj;
    [SerializeField]
    GameObject ItemCheckObj;
    [SerializeField]
    GameObject ItemCancelObj;
    [SerializeField]
    Text BuyStringText;
    [SerializeField]
    GameObject BackBtn;

    [Header("Win_Img")]
    [SerializeField]
    GameObject Item1Img;
    [SerializeField]
    GameObject Item2Img;
    [SerializeField]
    GameObject Item3Img;
    [SerializeField]
    GameObject Item4Img;

    // 버튼 선택결과 담는 변수
    private int ItemBuyNum;
    private int ItemBuyPrice;
    /// <summary>
    /// A running sum equal to ItemBuyNum times ItemBuyPrice, adjusted by PlusBtn and MinusBtn
    /// rather than recomputed.
    /// </summary>
    private int ItemTotalPrice;

    /// <summary>
    /// Slot number of the item being bought; it selects both the request and the count field read
    /// from the reply.
    /// </summary>
    private int ItemInherence;

    void Awake()
    {
        // Buy Option
        ItemBuyNum = 1;
        // Awake runs before any onOpenShop, so the quantity label starts at 1.
        ItemBuyQuantity.text = ItemBuyNum.ToString();
    }

    void Start()
    {
        // 구입 버튼 클릭 이벤트
        ItemBuyBtn.GetComponent<Button>().onClick.AddListener(delegate
        {
            // Quantity and name are read at click time, so they reflect the last onOpenShop and
            // any Plus or Minus presses since.
            OnBuyLoad(ItemBuyNum, ItemName.text);
        });

        // 확인 버튼 클릭 이벤트
        ItemCheckBtn.GetComponent<Button>().onClick.AddListener(delegate
        {
            OnCheckLoad(ItemBuyNum, ItemName.text, ItemTotalPrice);
        });

        // 뒤로가기 버튼
        BackBtn.GetComponent<Button>().onClick.AddListener(delegate
        {
            onBackInventory();
        });
    }

    public void onOpenShop(int num, string name, int Price)
    {
        Win_item.SetActive(false);
        Win_Shop.SetActive(true);
        ItemInherence = num;
        // Back may still be bound to onBackShop from an earlier confirm; this binds it to the inventory.
        onBackShop();

        ItemName.text = name;
        ItemBuyPrice = Price;
        ItemTotalPrice = Price;
        ItemBuyNum = 1;
        ItemBuyQuantity.text = ItemBuyNum.ToString();
        // For example, a price of 1500 shows "1,500"; with "#,###", a price of 0 shows an empty
        // string.
        ItemPriceText.text = GetThousandCommaText(ItemTotalPrice);

        // Shows only this slot's image; a number outside 1 to 4 leaves the images as they were.
        if (ItemInherence == 1)
        {
            Item1Img.SetActive(true);
            Item2Img.SetActive(false);
            Item3Img.SetActive(false);
            Item4Img.SetActive(false);
        }
        else if (ItemInherence == 2)
        {
            Item1Img.SetActive(false);
            Item2Img.SetActive(true);
            Item3Img.SetActive(false);
            Item4Img.SetActive(false);
        }
        else if (ItemInherence == 3)
        {
            Item1Img.SetActive(false);
            Item2Img.SetActive(false);
            Item3Img.SetActive(true);
            Item4Img.SetActive(false);
        }
        else if (ItemInherence == 4)
        {
            Item1Img.SetActive(false);
            Item2Img.SetActive(false);
            Item3Img.SetActive(false);
            Item4Img.SetActive(true);
        }
    }

    public void onBackInventory()
    {
        Win_item.SetActive(true);
        Win_Shop.SetActive(false);
    }
    public void onBackShop()
    {
        // RemoveAllListeners clears listeners added with AddListener but not persistent ones set
        // in the Inspector.
        BackBtn.GetComponent<Button>().onClick.RemoveAllListeners();

        BackBtn.GetComponent<Button>().onClick.AddListener(delegate
        {
            onBackInventory();
        });

        ItemBuyObj.SetActive(false);
        ItemShopObj.SetActive(true);
    }

    /// <summary>
    /// Closes the not-enough-money panel: it restores Back and the check panel, closes the shop,
    /// and rebinds the check button to a fresh confirm.
    /// </summary>
    public void onBackCancel()
    {
        BackBtn.SetActive(true);
        ItemCheckObj.SetActive(true);
        ItemCancelObj.SetActive(false);
        ItemBuyObj.SetActive(false);
        ItemShopObj.SetActive(true);
        Win_item.SetActive(true);
        Win_Shop.SetActive(false);

        ItemCheckBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        ItemCheckBtn.GetComponent<Button>().onClick.AddListener(delegate
        {
            OnCheckLoad(ItemBuyNum, ItemName.text, ItemTotalPrice);
        });
    }

    // 갯수 증가
    public void PlusBtn()
    {
        // The quantity is capped at 999; at a unit price of 1500, the largest total is 1,498,500.
        if (ItemBuyNum == 999)
        {
            return;
        }
        else
        {
            ItemBuyNum++;
            ItemTotalPrice = ItemTotalPrice + ItemBuyPrice;
            ItemBuyQuantity.text = ItemBuyNum.ToString();
            ItemPriceText.text = GetThousandCommaText(ItemTotalPrice);
        }
    }

    // 갯수 감소
    public void MinusBtn()
    {
        // A floor of 1 keeps the total at one unit price or more.
        if (ItemBuyNum == 1)
        {
            return;
        }
        else
        {
            ItemBuyNum--;
            ItemTotalPrice = ItemTotalPrice - ItemBuyPrice;
            ItemBuyQuantity.text = ItemBuyNum.ToString();
            ItemPriceText.text = GetThousandCommaText(ItemTotalPrice);
        }
    }

    public string GetThousandCommaText(int data)
    {
        return string.Format("{0:#,###}", data);
    }



    public void OnBuyLoad(int Num, string Name)
    {
        ItemBuyObj.SetActive(true);
        ItemShopObj.SetActive(false);

        // 뒤로가기
        BackBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        BackBtn.GetComponent<Button>().onClick.AddListener(delegate
        {
            onBackShop();
        });

        // Num is the quantity captured when the buy button was clicked.
        BuyStringText.text = Name + "아이템 <color=#00FFFF>" + Num + "</color>개를 구매할까요 ? ";
    }

    public void OnCheckLoad(int Num, string Name, int Price)
    {
        // 포인트 확인한 후
        if (SingletonSc<UserInfo>.instance.UserMoney >= Price)
        {
            // 구매
            for (int i = 1; i < 5; i++)
            {
                if (i == ItemInherence)
                {
                    // The form carries user=UserPhone, itemidx set to the slot number and
                    // quantity=Num; the price is not sent.
                    HttpNetworkManager.instance.SendFunctionValue($"https://{SingletonSc<UserInfo>.instance.StoreHttp}/APi/iocpc.php", "item_buy", ItemInherence.ToString(), Num.ToString(), onCallbackSucessedItemBuy, onCallbackFailedSerial);
                }
            }
        }
        else
        {
            ItemCheckObj.SetActive(false);
            ItemCancelObj.SetActive(true);
            BackBtn.SetActive(false);
            // While short of money, the check button only closes the shop; onBackCancel restores
            // it to confirming.
            ItemCheckBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            ItemCheckBtn.GetComponent<Button>().onClick.AddListener(delegate
            {
                onBackCancel();
            });
        }
    }

    void onCallbackSucessedItemBuy(string InValue)
    {
        // The buy reply body is not read; the ping's reply carries the updated counts.
        HttpNetworkManager.instance.SendOnceValue($"https://{SingletonSc<UserInfo>.instance.StoreHttp}/APi/iocpc.php", "null", "0", onCallbackSucessedSerial, onCallbackFailedSerial);
    }
    void onCallbackSucessedSerial(string InValue)
    {
        // As in InventoryRenewal, brackets are removed, and only item0k for the bought slot is
        // read as a string count.
        JsonData collect = JsonMapper.ToObject(InValue.Replace("[", "").Replace("]", ""))["ResponseStatusCode"]["Data"];

        for (int k = 1; k < 5; k++)
        {
            if (k == ItemInherence)
            {
                GameObject Invenobject = GameObject.Find("Panel").transform.Find("Win_item").transform.Find("Item_Space" + k).gameObject;
                string count = (string)collect["item0" + k];
                Invenobject.GetComponent<InventoryData>().ItemSetNum(int.Parse(count));
            }
        }
        // Resets the shop to the quantity view so the next onOpenShop starts there, then shows the
        // inventory.
        ItemBuyObj.SetActive(false);
        ItemShopObj.SetActive(true);
        onBackInventory();
    }

    void onCallbackFailedSerial(string InValue)
    {
        // Failures are only logged, and the panels stay as they were.
        Debug.Log("ShopManager Error");
    }
}
