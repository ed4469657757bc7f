/*
 * Static helpers used across the app: server and download addresses, ids and ports read from a
 * local file with fixed fallbacks, shortcuts over Unity's Random, and small parse and format
 * routines. The instance part holds only a login ID and an admin number through paired setter and
 * getter properties.
 */
using UnityEngine;

public class Util : SingletonSc<Util>

{
    public static string game_ver = Application.version ;
    public static string endpoint_url  ;
    public static string http_url { get { return "http://"+endpoint_url+"/" ; } }
    public static string proxy_url = "https://proxy.example/?_order=YOUR_ORDER_KEY" ;
    public static string download_url = "http://203.0.113.10/manager/ver/" ;
    public static string version_url = download_url + "version.php";
    public static string download_filename = "wPad_install.apk" ;
    public static string download_file = download_url + download_filename;
    static public int mId = 0;
    static public int getport = 0;
    static public int postport = 0;

    /// <summary>
    /// For example, /storage/emulated/0/Android/data/x/files loses Android to become
    /// /storage/emulated/0//data/x/files. The part before the double slash is /storage/emulated/0,
    /// and appending gives /storage/emulated/0/Download.
    /// </summary>
    public static string GetDownloadFolder() {
            return Application.persistentDataPath.Replace("Android", "").Split(new string[] { "//" }, System.StringSplitOptions.None)[0] + "/Download";
    }
  
    #region 전역 변수 선언부

    /// <summary>
    /// All three paths name the same file; the readers below pass it different numeric arguments.
    /// </summary>
    public static string idfile = Application.dataPath + "/../f50a91efdf56c0b0b5a93ed1e00ac85b.bin";
    public static string getportfile = Application.dataPath + "/../f50a91efdf56c0b0b5a93ed1e00ac85b.bin";
    public static string postportfile = Application.dataPath  + "/../f50a91efdf56c0b0b5a93ed1e00ac85b.bin";
    private string _LoginID;
    public string SetLoginID { set{ _LoginID = value ;} }
    public string LoginID  { get { return _LoginID; } }
    private int _superAdminPW;
    public int SetAdminPW { set { _superAdminPW = value; } }
    public int superAdminPW { get { return _superAdminPW; } }

    /// <summary>
    /// Falls back to 108 when the parsed value is zero or negative. GetmId repeats the same read
    /// and also returns the result.
    /// </summary>
    public static void ReadmId()
    {
        var myId = System.Convert.ToInt32(Misc.GetReadFileStringCount(idfile, 0, 2));
        if ( myId > 0 )
        {
            Util.mId = myId;
        }
        else
            Util.mId = 108;
    }
    public static int GetmId()
    {
        var myId = System.Convert.ToInt32(Misc.GetReadFileStringCount(idfile, 0, 2));
        if (myId > 0)
        {
            Util.mId = myId;
        }
        else
            Util.mId = 108;

        return Util.mId;
    }

    public static int Getgetport()
    {
        var getid = System.Convert.ToInt32(Misc.GetReadFileStringCount(getportfile, 0, 4));
        if (getid > 0)
        {
            Util.getport = getid;
        }
        else
            Util.getport = 1470;

        return Util.getport;
    }

    public static int GetPostport()
    {
        // Reads with arguments 4 and 8 where Getgetport uses 0 and 4, and falls back to 1471
        // instead of 1470.
        var postid = System.Convert.ToInt32(Misc.GetReadFileStringCount(postportfile, 4, 8));
        if (postid > 0)
        {
            Util.postport = postid;
        }
        else
            Util.postport = 1471;

        return Util.postport;
    }

    static bool bShopMode = false;

    public static bool SetShopMode { set { bShopMode = value; } }

    public static bool IsShopMode { get { return bShopMode; } }

    #endregion
    #region 난수 만들기 관련명령

    /// <summary>
    /// Integer Random.Range excludes its upper bound, so yes is true about half the time and n100
    /// spans 0 to 99.
    /// </summary>
    public static bool yes { get { return Random.Range(0, 2) == 0; } }

    public static int n100 { get { return Random.Range(0, 100); } }

    public static int list(params int[] numbers) {

        return numbers[Random.Range(0, numbers.Length)];
    }
     
    /// <summary>
    /// Redraws until the pick differs from no, so at least one element must differ from it or the
    /// loop never ends. list_no2 follows the same rule with two excluded values.
    /// </summary>
    public static int list_no(int no, params int[] numbers) {

        var result = 0;
        do
        {
            result = numbers[Random.Range(0, numbers.Length)];
        } while (result == no);

        return result;
    }

    public static int list_no2(int no1, int no2, params int[] numbers)
    {
        var result = 0;
        do
        {
            result = numbers[Random.Range(0, numbers.Length)];
        } while (result == no1 || result == no2);

        return result;
    }

    /// <summary>
    /// Adds one so that e is included: range(1, 6) returns 1 through 6.
    /// </summary>
    public static int range(int s, int e)
    {
        return Random.Range(s, e + 1);
    }

    public static int range(int e)
    {
        return Random.Range(0, e);
    }

    /// <summary>
    /// Gives up after 100 rejected draws and returns 0, which may itself be the excluded value.
    /// With e of 1 and no of 0, every draw is rejected.
    /// </summary>
    public static int range_no(int e, int no)
    {
        for (int i = 0; i < 100; i++)
        {
            var result = Random.Range(0, e);
            if (result == no)
                continue;
            return result;
        }
        return 0;
    }

    public static int range_no2(int e, int no1, int no2)
    {
        for (int i = 0; i < 100; i++)
        {
            var result = Random.Range(0, e);
            if (result == no1 || result == no2)
                continue;
            return result;
        }
        return 0;
    }

    #endregion 
    public static void print(string format, params System.Object[] args)
    {
        var str = string.Format(format, args);
        MonoBehaviour.print("유니티> " + str);

    }
    /// <summary>
    /// TryParse leaves 0 on failure, so text such as abc or null gives 0 without throwing. atof
    /// does the same for floats.
    /// </summary>
    public static int atoi(string text)
    {
        int c = 0;
        int.TryParse(text, out c);
        return c;
    }
    public static float atof(string text)
    {
        float c = 0.0f;
        float.TryParse(text, out c);
        return c;
    }
    // 금액 관련 처리
    public static string money(int _money)
    {
        // The #,## pattern prints nothing for zero, hence the early return; 1234567 becomes
        // 1,234,567.
        if (_money == 0)
            return "0";
        return _money.ToString("#,##");
    }



    /// <summary>
    ///  [{"name":"blackjack"},{"name":"evolution_gaming_2"},{"name":"ezugi"}...
    ///  -->   [{"name":"blackjack"},   {"name":"evolution_gaming_2"}, {"name":"ezugi"}
    /// </summary>
    /// <param name="json_array_string"></param>
    public static string[] json_array_to_strings(string json_array_string)
    {
        // For example, [{"a":1},{"b":2}] gives {"a":1} and {"b":2}, while [] gives one empty
        // string.
        return json_array_string.Replace("},{", "}\0{").Trim(new char[] { '[', ']' }).Split('\0');
    }

    /// <summary>
    /// Unparsable pieces become 0 through atoi: "3,x,5" with ',' gives 3, 0, 5.
    /// </summary>
    public static int [] string_to_array(string text , char sperator )
    {
        var words = text.Split(sperator);

        var wordss = new int[words.Length];
        for ( int i= 0;i< wordss.Length ; i++ )
        {
            wordss[i] = Util.atoi(words[i]);
        }

        return wordss;
    }
    

  
}
