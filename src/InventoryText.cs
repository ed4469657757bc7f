/*
 * Shows which timed item is active and how long it has left. Each frame, Update reads
 * UserInfo.SaveItemTime: at zero or below it blanks both labels and hides the four main images,
 * and above zero it formats the time in the colour chosen by the last ItemSetText.
 * InventoryRenewal calls ItemSetText to pick the colour, label and image from the item number.
 */
using UnityEngine;
using UnityEngine.UI;

//====================================================================
// 인벤토리 팝업 상단 메세지 
//====================================================================

public class InventoryText : MonoBehaviour
{
    public bool ItemUse = false;
    public GameObject ItemText;
    public GameObject ItemTime;

    /// <summary>
    /// Item number from ItemSetText: 1 to 4 give blue, yellow, green and red, and any other value
    /// leaves the time label blank.
    /// </summary>
    int Textcolor;

    public bool StartText = false;
    public int sec;
    int min;

    int H_min;
    int hours;

    public GameObject MainImg1;
    public GameObject MainImg2;
    public GameObject MainImg3;
    public GameObject MainImg4;

    void Start()
    {
        StartText = false;
    }

    void Update()
    {
        if (SingletonSc<UserInfo>.instance.SaveItemTime <= 0)
        {
            ItemUse = false;
            ItemText.GetComponent<Text>().text = $"";
            ItemTime.GetComponent<Text>().text = $"";
            MainImg1.SetActive(false);
            MainImg2.SetActive(false);
            MainImg3.SetActive(false);
            MainImg4.SetActive(false);
        }
        if (SingletonSc<UserInfo>.instance.SaveItemTime > 0)
        {
            // Time is cut to whole seconds; for example, 754.9 becomes 754, so min is 12, sec is
            // 34 and the label reads "(12:34)".
            min = (int)SingletonSc<UserInfo>.instance.SaveItemTime / 60;
            sec = (int)SingletonSc<UserInfo>.instance.SaveItemTime % 60;

            // The hours format starts only above 60 minutes and drops the seconds. For example,
            // 3600 still shows "(60:00)", while 3700 gives min 61, hours 1 and H_min 1, shown as
            // "(1 : 01)".
            if (min > 60)
            {
                hours = min / 60;
                H_min = min - (hours * 60);
                if (Textcolor == 1)
                {
                    ItemTime.GetComponent<Text>().text = $"<color=blue>({hours.ToString()} : {H_min.ToString("00")})</color>";
                }
                else if (Textcolor == 2)
                {
                    ItemTime.GetComponent<Text>().text = $"<color=yellow>({hours.ToString()} : {H_min.ToString("00")})</color>";
                }
                else if (Textcolor == 3)
                {
                    ItemTime.GetComponent<Text>().text = $"<color=green>({hours.ToString()} : {H_min.ToString("00")})</color>";
                }
                else if (Textcolor == 4)
                {
                    ItemTime.GetComponent<Text>().text = $"<color=red>({hours.ToString()} : {H_min.ToString("00")})</color>";
                }
                else
                {
                    ItemTime.GetComponent<Text>().text = $"";
                }
            }
            else
            {
                if (Textcolor == 1)
                {
                    ItemTime.GetComponent<Text>().text = $"<color=blue>({min.ToString()}:{sec.ToString("00")})</color>";
                }
                else if (Textcolor == 2)
                {
                    ItemTime.GetComponent<Text>().text = $"<color=yellow>({min.ToString()}:{sec.ToString("00")})</color>";
                }
                else if (Textcolor == 3)
                {
                    ItemTime.GetComponent<Text>().text = $"<color=green>({min.ToString()}:{sec.ToString("00")})</color>";
                }
                else if (Textcolor == 4)
                {
                    ItemTime.GetComponent<Text>().text = $"<color=red>({min.ToString()}:{sec.ToString("00")})</color>";
                }
                else
                {
                    ItemTime.GetComponent<Text>().text = $"";
                }
            }
        }
    }

    /// <summary>
    /// Only the image for this item is switched on, and the others are hidden later by Update when
    /// time runs out. If the name has not loaded yet, the label stays blank but Textcolor is still
    /// set, so the timer shows.
    /// </summary>
    public void ItemSetText(int ItemLevel)
    {
        ItemUse = true;
        StartText = true;
        Textcolor = ItemLevel;

        if (ItemLevel == 1 && InventoryRenewal.instance.NewItemName[0] != null)
        {
            ItemText.GetComponent<Text>().text = $"<color=blue>{InventoryRenewal.instance.NewItemName[0]} 사용 중</color>";
            MainImg1.SetActive(true);
        }
        else if (ItemLevel == 2 && InventoryRenewal.instance.NewItemName[1] != null)
        {
            ItemText.GetComponent<Text>().text = $"<color=yellow>{InventoryRenewal.instance.NewItemName[1]} 사용 중</color>";
            MainImg2.SetActive(true);
        }
        else if (ItemLevel == 3 && InventoryRenewal.instance.NewItemName[2] != null)
        {
            ItemText.GetComponent<Text>().text = $"<color=green>{InventoryRenewal.instance.NewItemName[2]} 사용 중</color>";
            MainImg3.SetActive(true);
        }
        else if (ItemLevel == 4 && InventoryRenewal.instance.NewItemName[3] != null)
        {
            ItemText.GetComponent<Text>().text = $"<color=red>{InventoryRenewal.instance.NewItemName[3]} 사용 중</color>";
            MainImg4.SetActive(true);
        }
        else
        {
            ItemText.GetComponent<Text>().text = $"";
        }
    }
}
