using Dorrimex.Net;
using UnityEngine;

public class EmptyTest : MonoBehaviour
{
    void Start()
    {
        // Logs the text and data of a GET request.
        NetUtil.Get("http://www.baidu.com",null,(success, text, data) =>
        {
            Debug.Log(text+"\t"+data);
        });
    }

    void Update()
    {

    }
}
