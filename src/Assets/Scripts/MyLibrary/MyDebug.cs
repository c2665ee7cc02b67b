/*
 * Declares an empty MonoBehaviour with no members under MyLibrary.
 */
namespace MyLibrary
{
    public class MyDebug : UnityEngine.MonoBehaviour
    {
    }
}
