using UnityEngine;

// SNS連携（まだ呼び出すコードはない）
public class SocialMng : MonoBehaviour
{
}
