/*
 * Holds one shared set of user and store settings as a singleton: phone, money, timers, item type,
 * store code, host, ports and receipt serial. Each value has a read-only property and a separate
 * write-only Set property, so reads and writes go through different names. SetStore fills three
 * store fields at once from a known code.
 */
using UnityEngine;

public class UserInfo : SingletonSc<UserInfo>
{
    #region 고객명
    string userPhone = "01011111111";
    public string UserPhone
    {
        get{ return userPhone;}
    }

    /// <summary>
    /// Assigning SetUserPhone is the only way to change the phone from its default.
    /// </summary>
    public string SetUserPhone  { set{ userPhone = value;} }

    int userMoney;
    public int UserMoney
    {
        get{ return userMoney;}
    }
    public int SetUserMoney  { set{ userMoney = value;} }

    int userSec;
    public int UserSec
    {
        get{ return userSec;}
    }
    public int SetUserSec  { set{ userSec = value;} }

    float saveTime;
    public float SaveTime
    {
        get { return saveTime; }
    }
    public float SetSaveTime { set { saveTime = value; } }

    float saveItemTime;
    public float SaveItemTime
    {
        get { return saveItemTime; }
    }
    /// <summary>
    /// SetItemTime and SetItemType write saveItemTime and saveItemType, although their names lack
    /// the Save prefix of the matching getters.
    /// </summary>
    public float SetItemTime { set { saveItemTime = value; } }

    float saveTotalTime;
    public float SaveTotalTime
    {
        get { return saveTotalTime; }
    }
    public float SetSaveTotalTime { set { saveTotalTime = value; } }

    int saveItemType;
    public int SaveItemType
    {
        get { return saveItemType; }
    }
    public int SetItemType { set { saveItemType = value; } }


 
    #endregion
    #region  매점코드,네트워크 아이피,접속주소,접수번호
    string storeCode = "0000";
    public string StoreCode
    {
        get { return storeCode; }

    }

    string storeHttp = "";
    public string StoreHttp
    {
        get { return storeHttp; }

    }

    int localport;
    public int Localport
    {
        get { return localport; }

    }

    int hostport;
    public int Hostport
    {
        get { return hostport; }

    }

    /// <summary>
    /// Starts at 1 until SetImei overwrites it.
    /// </summary>
    int imei = 1;
    public int Imei
    {
        get { return imei; }

    }


    string hostip = "192.168.0.1";
    public string Hostip
    {
        get { return hostip; }

    }

    string receiveserial = "0";
    public string ReceiveSerial
    {
        get { return receiveserial; }

    }


    string shopname = "본점";
    public string ShopName
    {
        get { return shopname; }

    }

    string port = "본점";
    public string Port
    {
        get { return port; }

    }
 
    #endregion

    public string SetStoreCode  { set{ storeCode = value;} }
    public string SetStoreHttp  { set{ storeHttp = value;} }
    public int SetLocalport  { set{ localport = value;} }
    public int SetHostport  { set{ hostport = value;} }
    public int SetImei  { set{ imei = value;} }
    public string SetHostip  { set{ hostip = value;} }
    public string SetReceiveSerial  { set{ receiveserial = value;} }
    public string SetShopName  { set{ shopname = value;} }
    public string SetPort  { set{ port = value;} }
    


    /// <summary>
    /// Only the codes 5401 and 3201 are recognised. Any other code leaves storeCode, storeHttp and
    /// shopname unchanged, and a null Store throws NullReferenceException at Equals.
    /// </summary>
    public void SetStore(string Store)
    {
        if (Store.Equals("5401"))
        {
            storeCode = "5401";
            storeHttp = "store-a.example";
            shopname = "포항";
        }
        else if (Store.Equals("3201"))
        {
            storeCode = "3201";
            storeHttp = "store-b.example";
            shopname = "인천";
        }
    }
    /// <summary>
    /// Only forwards to the base singleton setup and resets no fields, so the defaults above stay
    /// the initial state.
    /// </summary>
    protected override void OnCreated()
    {
        base.OnCreated();
        
    }
   
}
