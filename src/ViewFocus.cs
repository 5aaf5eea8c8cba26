/*
 * Holds the direction enum that FindFocus takes.
 */
using UnityEngine;


/// <summary>
/// 焦点管理的节点类
/// </summary>
public class ViewFocus{
	public enum NextFoucsDirection{
		nextLeft,
		nextRight,
		nextUp,
		nextDown,
	}
}
