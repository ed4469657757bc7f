/*
 * Component with empty Start and Update; it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

//====================================================================
// 인벤토리 사용
//====================================================================

public class InventoryUse : SingletonMono<HttpNetworkManager>
{
    void Start()
    {

    }

    void Update()
    {

    }
}
