/*
 * Static helpers shared across the client: conversions with logged fallbacks, name-based search of
 * the Transform hierarchy, Button and Toggle listener wiring, delayed callbacks run as coroutines
 * on a caller's MonoBehaviour, reusable yield instructions, JSON array wrapping and local IPv4
 * lookup. The UI wiring finds its targets through the recursive child search. The delays wait
 * through YieldInstructionCache, whose two dictionaries are the only shared state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public sealed class Misc {
    /// <summary>
    /// byte 타입 값을 string 타입 값으로  변환
    /// </summary>
    /// <param name="byteVal">byte 값</param>
    /// <returns>string 값</returns>
    public static string ByteToString(byte[] byteVal) {
        // Decodes with UTF-8, the encoding StringToByte encodes with.
        return Encoding.UTF8.GetString( byteVal );
    }

    public static string ByteToString(List<byte> byteVal) {
        // MainSerialPort decodes each board message through this overload, after the list is
        // copied to an array.
        return Encoding.UTF8.GetString( byteVal.ToArray() );
    }

    /// <summary>
    /// string 값을 byte 값으로 변환
    /// </summary>
    /// <param name="str">string 값</param>
    /// <returns>byte</returns>
    public static byte[] StringToByte(string str) {
        // SerialCommand builds its byte packet with this method.
        return Encoding.UTF8.GetBytes( str );
    }

    /// <summary>
    /// 문자열을 int 값으로 변환
    /// </summary>
    /// <param name="str">문자열</param>
    public static int StringToInt(string str) {
        // Failure logs an error and returns 0, the same result as the text "0", so "12a" yields 0.
        // ReSence reads 0 as no timer running.
        if( int.TryParse( str, out int iValue ) ) {
            return iValue;
        }

        Debug.LogError( "String To Int Conversion failed : " + str );
        return 0;
    }

    /// <summary>
    /// 문자열을 float 값으로 변환
    /// </summary>
    /// <param name="str">문자열</param>
    public static float StringToFloat(string str) {
        // float.TryParse follows the current culture, so whether "1.5" or "1,5" parses depends on
        // the machine's settings.
        if( float.TryParse( str, out float iValue ) ) {
            return iValue;
        }

        Debug.LogError( "String To Float Conversion failed : " + str );
        return 0.0f;
    }

    /// <summary>
    /// Hex Code를 Color 값으로 변경 시켜준다.
    /// </summary>
    /// <param name="hexCode">-- #FFFFFF</param>
    /// <returns></returns>
    public static Color HexColor(string hexCode) {
        // Accepts forms such as #RGB, #RRGGBB, #RRGGBBAA and HTML color names; anything else logs
        // an error and yields white.
        if( ColorUtility.TryParseHtmlString( hexCode, out Color col ) )
            return col;

        Debug.LogError( "[UnityExtension::HexColor]invalid hex code - " + hexCode );
        return Color.white;
    }

    /// <summary>
    /// Int 값을 enum으로 변환해줍니다.
    /// 안전하게 DefaultVaule의 값이 기본 리턴값 정해져 있음.
    /// </summary>
    public static TEnum GetEnum<TEnum>(System.Object InValue, System.Object DefaultVaule) {
        // Enum.ToObject throws ArgumentException when InValue is not an integral or enum value,
        // and only then is DefaultVaule used. An integer that matches no declared member is still
        // returned as TEnum. DefaultVaule must itself be a TEnum, or its cast throws.
        try {
            return (TEnum)Enum.ToObject( typeof( TEnum ), InValue );
        }
        catch( ArgumentException ) {
            return (TEnum)DefaultVaule;
        }
    }

    public static T ToConvert<T>(Object InValue, T InDefauleValue = default) {
        // Null input, or input whose ToString is empty, returns InDefauleValue, so
        // ToConvert<int>("") gives 0. "12" converts to 12 through Convert.ChangeType, which throws
        // on text it cannot convert.
        if( null == InValue || string.IsNullOrEmpty( InValue?.ToString() ) )
            return InDefauleValue;

        return (T)Convert.ChangeType( InValue, typeof( T ) );
    }

    /// <summary>
    /// 부모에서 리소스를 찾아옴.
    /// </summary>
    public static GameObject FindParentObject(Transform InTransform) {
        if( InTransform.parent == null )
            return null;

        return InTransform.parent.gameObject;
    }

    /// <summary>
    /// 부모 컴포넌트 찾기
    /// </summary>
    public static T FindParentComponent<T>(Transform InTransform) where T : Component {
        if( InTransform.parent == null )
            return null;

        // Looks at the immediate parent only; the overload with upstreamCount climbs further.
        return InTransform.parent.gameObject.GetComponent<T>();
    }

    /// <summary>
    /// Checks InTransform itself, then one parent per step: upstreamCount 0 checks only the object,
    /// and 2 adds its parent and grandparent. Stops at the root and returns null when nothing
    /// matched.
    /// </summary>
    public static T FindParentComponent<T>(Transform InTransform, int upstreamCount) where T : Component {
        T component = null;
        for( int i = 0; i <= upstreamCount; i++ ) {
            if( null == InTransform )
                break;
            
            component = InTransform.gameObject.GetComponent<T>();
            if( null != component )
                break;
            InTransform = InTransform.parent;
        }

        return component;
    }

    /// <summary>
    /// 게임 오브젝트에서 resource안에 있는 프리팹을 재귀호출을 통해서 찾아옴.
    /// </summary>
    public static GameObject FindChild(Transform InTransform, string InFindChild) {
        // Transform is on every GameObject, so any name match yields its GameObject.
        var findObject = FindChild<Transform>( InTransform, InFindChild );
        if( null == findObject )
            return null;

        return findObject.gameObject;
    }

    /// <summary>
    /// 자식 찾기
    /// </summary>
    public static T FindChild<T>(Transform InTransform, string InFindChild) where T : Component {
        // A null root is rejected here because the recursive search reads its name first.
        if( null == InTransform )
            return null;

        // InTransform의 하위 오브젝트 에서 찾음.
        return FindInAllChild<T>( InTransform, InFindChild );
    }

    /// <summary>
    /// 하위에 있는 모든 컴포넌트 찾기
    /// </summary>
    public static List<T> FindInChildAll<T>(GameObject InGameObject) {
        if( InGameObject == null )
            return null;

        // GetComponentsInChildren includes the object itself and skips inactive children by
        // default. It returns an empty array when nothing matches, so an empty list is the usual
        // miss.
        var result = InGameObject.GetComponentsInChildren<T>();
        if( result == null )
            return null;

        return result.ToList();
    }

    /// <summary>
    /// 하위에 있는 모든 컴포넌트 찾기
    /// </summary>
    public static List<T> FindInChildAll<T>(Transform InTransform) {
        if( InTransform == null )
            return null;

        var result = InTransform.GetComponentsInChildren<T>();
        if( result == null )
            return null;

        return result.ToList();
    }

    /// <summary>
    /// Searches depth-first: its own name, then a direct child via Transform.Find, then each
    /// child's subtree in index order. The first name match ends the search and returns null if
    /// that object lacks T.
    /// </summary>
    private static T FindInAllChild<T>(Transform InTransform, string InFindChild) where T : Component {
        if( InTransform.name == InFindChild )
            return InTransform.GetComponent<T>();

        // Transform.Find also reads '/' as a path separator, so "Panel/Button" matches a
        // grandchild directly.
        Transform findObject = InTransform.Find( InFindChild );
        if( findObject != null )
            return findObject.GetComponent<T>();

        int childCount = InTransform.childCount;
        for( int nChild = 0; nChild < childCount; nChild++ ) {
            var result = FindInAllChild<T>( InTransform.GetChild( nChild ), InFindChild );
            if( result != null )
                return result;
        }

        return null;
    }

    /// <summary>
    /// Toggle에 Action을 등록하는 함수.
    /// </summary>
    /// <param name="button"> 버튼 </param>
    /// <param name="InCallBack"> 체크하면 실행되는 함수</param>
    public static bool SetToggleAction(Toggle InToggle, Action InCallBack) {
        if( InToggle == null )
            return false;

        // The toggle state is ignored, so InCallBack runs on both checking and unchecking.
        InToggle.onValueChanged.AddListener( (_) => { InCallBack.Invoke(); } );
        return true;
    }

    /// <summary>
    /// Toggle에 Action을 등록하는 함수.
    /// </summary>
    /// <param name="Tr"> 부모 오브젝트 </param>
    /// <param name="InButtonObjectName"> ToggleOBject </param>
    /// <param name="InCallBack"> 체크하면 실행되는 함수 </param>
    public static Toggle SetToggleAction(Transform InTr, string InButtonObjectName, Action<Boolean> InCallBack) {
        Toggle button = FindChild<Toggle>( InTr, InButtonObjectName );
        if( button == null )
            return null;

        button.onValueChanged.AddListener( (bValue) => { InCallBack.Invoke( bValue ); } );
        return button;
    }

    /// <summary>
    /// button에 Action을 등록하는 함수.
    /// </summary>
    /// <param name="Tr"> 부모 오브젝트 </param>
    /// <param name="InButtonObjectName">  버튼 </param>
    /// <param name="InCallBack"> 버튼을 누르면 실행되는 함수</param>
    public static Button SetButtonAction_Down(Transform InTr, string InButtonObjectName, Action InCallBack) {
        Button button = FindChild<Button>( InTr, InButtonObjectName );
        if( button == null )
            return null;

        // Registers on onClick exactly like SetButtonAction, so the callback runs on a completed
        // click.
        button.onClick.AddListener( () => { InCallBack.Invoke(); } );
        return button;
    }

    /// <summary>
    /// button에 Action을 등록하는 함수.
    /// </summary>
    /// <param name="Tr"> 부모 오브젝트 </param>
    /// <param name="InButtonObjectName">  버튼 </param>
    /// <param name="InCallBack"> 버튼을 누르면 실행되는 함수</param>
    public static Button SetButtonAction(Transform InTr, string InButtonObjectName, Action InCallBack) {
        // Returns the button, or null when no descendant has that name or it lacks a Button.
        // Listeners are never removed, so wiring the same button twice runs the callback twice per
        // click.
        Button button = FindChild<Button>( InTr, InButtonObjectName );
        if( button == null )
            return null;

        button.onClick.AddListener( () => { InCallBack.Invoke(); } );
        return button;
    }

    public static Button SetButtonAction<T>(Transform InTr, string InButtonObjectName, Action<T> InCallBack, T InValue) {
        Button button = FindChild<Button>( InTr, InButtonObjectName );
        if( null == button )
            return null;

        // InValue is captured here and passed on every click. A reference type is passed as that
        // same object, so later changes to it are seen.
        button.onClick.AddListener( () => { InCallBack.Invoke( InValue ); } );
        return button;
    }

    public static Button SetButtonAction<T1, T2>(Transform InTr, string InButtonObjectName, Action<T1, T2> InCallBack, T1 InValue1, T2 InValue2) {
        Button button = FindChild<Button>( InTr, InButtonObjectName );
        if( null == button )
            return null;

        button.onClick.AddListener( () => { InCallBack.Invoke( InValue1, InValue2 ); } );
        return button;
    }

    public static Button SetButtonAction<T1, T2, T3>(Transform InTr, string InButtonObjectName, Action<T1, T2, T3> InCallBack, T1 InValue1, T2 InValue2, T3 InValue3) {
        Button button = FindChild<Button>( InTr, InButtonObjectName );
        if( null == button )
            return null;

        button.onClick.AddListener( () => { InCallBack.Invoke( InValue1, InValue2, InValue3 ); } );
        return button;
    }

    public static Button SetButtonAction<T1, T2, T3, T4>(Transform InTr, string InButtonObjectName, Action<T1, T2, T3, T4> InCallBack, T1 InValue1, T2 InValue2, T3 InValue3, T4 InValue4) {
        Button button = FindChild<Button>( InTr, InButtonObjectName );
        if( null == button )
            return null;

        button.onClick.AddListener( () => { InCallBack.Invoke( InValue1, InValue2, InValue3, InValue4 ); } );
        return button;
    }

    /// <summary>
    /// Button에 Action 등록하는 함수.
    /// </summary>
    /// <param name="_Btn"> 버튼 </param>
    /// <param name="InCallBack"> 버튼을 누르면 실행되는 함수</param>
    public static bool SetButtonAction(Button _Btn, Action InCallBack) {
        // Same wiring for a Button already in hand; a null button returns false and registers
        // nothing.
        if( _Btn == null )
            return false;

        _Btn.onClick.AddListener( () => { InCallBack.Invoke(); } );
        return true;
    }

    public static bool SetButtonAction<T>(Button _Btn, Action<T> InCallBack, T InValue) {
        if( _Btn == null )
            return false;

        _Btn.onClick.AddListener( () => { InCallBack.Invoke( InValue ); } );
        return true;
    }

    public static bool SetButtonAction<T1, T2>(Button _Btn, Action<T1, T2> InCallBack, T1 InValue1, T2 InValue2) {
        if( null != _Btn ) {
            _Btn.onClick.AddListener( () => { InCallBack.Invoke( InValue1, InValue2 ); } );
            return true;
        }

        return false;
    }

    public static bool SetButtonAction<T1, T2, T3>(Button _Btn, Action<T1, T2, T3> InCallBack, T1 InValue1, T2 InValue2, T3 InValue3) {
        if( null != _Btn ) {
            _Btn.onClick.AddListener( () => { InCallBack.Invoke( InValue1, InValue2, InValue3 ); } );
            return true;
        }

        return false;
    }

    public static bool SetButtonAction<T1, T2, T3, T4>(Button _Btn, Action<T1, T2, T3, T4> InCallBack, T1 InValue1, T2 InValue2, T3 InValue3, T4 InValue4) {
        if( null != _Btn ) {
            _Btn.onClick.AddListener( () => { InCallBack.Invoke( InValue1, InValue2, InValue3, InValue4 ); } );
            return true;
        }

        return false;
    }

    /// <summary>
    /// WaitForSeconds follows scaled game time, so a timeScale of 0 holds the callback back.
    /// </summary>
    private static IEnumerator RunWorker(float delay, Action callBack) {
        yield return YieldInstructionCache.WaitForSeconds( delay );

        callBack();
    }

    /// <summary>
    /// Skipped when the behaviour is disabled. The coroutine belongs to behaviour, so destroying it
    /// or deactivating its GameObject before the delay ends drops the callback.
    /// </summary>
    public static void DelayCallBack(MonoBehaviour behaviour, float delay, Action callBack) {
        if( behaviour.enabled == false )
            return;

        behaviour.StartCoroutine( RunWorker( delay, callBack ) );
    }

    private static IEnumerator RunWorker<T>(float delay, Action<T> callBack, T InValue) {
        yield return YieldInstructionCache.WaitForSeconds( delay );

        callBack( InValue );
    }

    /// <summary>
    /// Same as the plain version, with InValue captured now and handed to the callback after the
    /// delay.
    /// </summary>
    public static void DelayCallBack<T>(MonoBehaviour behaviour, float delay, Action<T> callBack, T InValue) {
        if( behaviour.enabled == false )
            return;

        behaviour.StartCoroutine( RunWorker( delay, callBack, InValue ) );
    }

    /// <summary>
    ///  파일 읽기 ( 처음부터 갯수 만큼 )
    /// </summary>
    /// <param name="InFile"> 읽을 파일 경로 </param>
    /// <param name="InStart"> 읽기 시작 인덱스 </param>
    /// <param name="InCount"> 개수 만큼 읽기 </param>
    public static string GetReadFileStringCount(string InFile, int InStart, int InCount) {
        // Any exception, such as a missing file, is swallowed and gives null.
        try {
            using( var textReader = new StreamReader( InFile ) ) {
                char[] buffer = new char[InCount];
                // The first InStart characters of the file are skipped, then InCount are read.
                textReader.ReadBlock( new char[InStart], 0, InStart );
                var readCount = textReader.Read( buffer, 0, InCount );
                textReader.Close();
                // Only a full read of InCount characters returns text, so InCount 4 on a
                // three-character file gives null.
                if( readCount >= InCount ) {
                    return new string( buffer );
                }
                else
                    return null;
            }
        }
        catch {
            return null;
        }
    }

    /// <summary>
    /// Keeps one instance per wait length, so coroutines reuse it instead of allocating a new one
    /// each time.
    /// </summary>
    public static class YieldInstructionCache {
        /// <summary>
        /// WaitForSeconds를 캐싱하여 반환 해주는 함수
        /// </summary>
        /// <param name="seconds">기다릴 시간(초)</param>
        /// <returns>WaitForSeconds</returns>
        public static WaitForSeconds WaitForSeconds(float seconds) {
            WaitForSeconds wfs;
            // Keys are exact floats, so 0.1f and 0.1000001f get separate entries, and entries are
            // never removed.
            if( !_timeInterval.TryGetValue( seconds, out wfs ) )
                _timeInterval.Add( seconds, wfs = new WaitForSeconds( seconds ) );

            return wfs;
        }

        /// <summary>
        /// WaitForSecondsRealtime을 캐싱하여 반환 해주는 함수
        /// </summary>
        /// <param name="seconds">기다릴 시간(초)</param>
        /// <returns>WaitForSecondsRealtime</returns>
        public static WaitForSecondsRealtime WaitForSecondsRealtime(float seconds) {
            WaitForSecondsRealtime wfs;
            if( !_realtimeInterval.TryGetValue( seconds, out wfs ) )
                _realtimeInterval.Add( seconds, wfs = new WaitForSecondsRealtime( seconds ) );

            return wfs;
        }

        /// <summary>
        /// Parameterless waits need only one shared instance each.
        /// </summary>
        public static readonly WaitForEndOfFrame WaitForEndOfFrame = new WaitForEndOfFrame();

        public static readonly WaitForFixedUpdate WaitForFixedUpdate = new WaitForFixedUpdate();

        // WaitForSeconds을 Key로 사용하려 했으나
        // 참조 타입이라 해시코드? 문제로 float으로 대체하고 IEqualityComparer 정의
        private static readonly Dictionary<float, WaitForSecondsRealtime> _realtimeInterval
            = new Dictionary<float, WaitForSecondsRealtime>( new FloatComparer() );

        /// <summary>
        /// Scaled-time waits keyed by seconds; like the realtime map, it only grows.
        /// </summary>
        private static readonly Dictionary<float, WaitForSeconds> _timeInterval
            = new Dictionary<float, WaitForSeconds>( new FloatComparer() );

        private class FloatComparer : IEqualityComparer<float> {
            bool IEqualityComparer<float>.Equals(float x, float y) {
                return x == y;
            }

            int IEqualityComparer<float>.GetHashCode(float obj) {
                return obj.GetHashCode();
            }
        }
    }

    /// <summary>
    /// JsonUtility cannot read or write a top-level array, so arrays travel inside an object with
    /// one field named data, as in {"data":[1,2]}. Both methods use that shape.
    /// </summary>
    public static class JsonHelper {
        [Serializable]
        private class Wrapper<T> {
            /// <summary>
            /// The field name is the JSON key that both methods read and write.
            /// </summary>
            public T[] data;
        }

        public static T[] FromJson<T>(string json) {
            Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>( json );
            return wrapper.data;
        }

        public static string ToJson<T>(T[] array) {
            Wrapper<T> wrapper = new Wrapper<T>();
            wrapper.data = array;
            return JsonUtility.ToJson( wrapper );
        }
    }

    public static class NetworkHelper {
        /// <summary>
        /// Resolves this machine's host name through DNS and returns the first IPv4 address listed.
        /// IPv6 entries are skipped, and a host without IPv4 throws.
        /// </summary>
        public static string GetMyIpAddress() {
            IPHostEntry host = Dns.GetHostEntry( Dns.GetHostName() );
            foreach( IPAddress clientAddress in host.AddressList ) {
                if( clientAddress.AddressFamily == AddressFamily.InterNetwork ) {
                    return clientAddress.ToString();
                }
            }

            throw new Exception( "error" );
        }

        /// <summary>
        /// True only when the endpoint's address text equals that first IPv4 address. Each call
        /// repeats the DNS lookup and passes on its exception.
        /// </summary>
        public static bool IsLocalHost(IPEndPoint ep) {
            string clientIp = ep.Address.ToString();
            return clientIp.Equals( GetMyIpAddress() );
        }
    }
}
