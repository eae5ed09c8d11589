using Dorrimex.Net;
using UnityEngine;

public class EmptyTest : MonoBehaviour
{
    void Start()
    {
        string url = "http://www.baidu.com/sadasda/xxx.jpg";
        var ex = System.IO.Path.GetExtension(url);
        // Logs the second and third callback values of a GET request.
        NetUtil.Get("http://www.baidu.com",null,(b, s, arg3) =>
        {
            Debug.Log(s+"\t"+arg3);
        });
    }

    void Update()
    {

    }
}
