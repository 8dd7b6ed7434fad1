// Stand-in for NGUI (UIButton): src only holds references to buttons, so the type alone is needed.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
