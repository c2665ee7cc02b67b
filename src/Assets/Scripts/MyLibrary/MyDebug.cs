namespace MyLibrary
{
    public class MyDebug : UnityEngine.MonoBehaviour
    {
        public MyDebug()
        {
        }
    }
}
