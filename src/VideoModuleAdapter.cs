/*
 * An empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

public class VideoModuleAdapter : MonoBehaviour
{
 //适配控件
}
