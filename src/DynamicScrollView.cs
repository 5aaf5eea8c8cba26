/*
 * A scroll view component of the user centre scene (UserCenterManager holds two as fields); its
 * contents and behaviour live in the scene, so it has no members here.
 */
using UnityEngine;

public class DynamicScrollView : MonoBehaviour
{
}
