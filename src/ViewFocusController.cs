/*
 * Lazily created singleton keeping ViewFocus objects as a stack: AddNewViewFocus appends, Current
 * returns the last, and PopViewFocus removes a given one from anywhere.
 */
using System.Collections.Generic;

public class ViewFocusController
{
	//--------------------单例模式-------------------
	private static ViewFocusController singleton;
	private List<ViewFocus> focusViewStack = new List<ViewFocus>();

	public static ViewFocusController Singleton
	{
		get
		{
			if (singleton == null)
			{
				// The constructor stores itself in singleton, so this unassigned new still sets
				// it.
				new ViewFocusController();
			}
			return singleton;
		}
	}

	public ViewFocusController()
	{
		singleton = this;
	}

	/// <summary>
	/// 添加ViewFocus
	/// </summary>
	/// <returns></returns>
	public ViewFocus AddNewViewFocus()
	{
		ViewFocus vf = new ViewFocus();
		focusViewStack.Add (vf);
		return vf;
	}

	/// <summary>
	/// 弹出vf
	/// </summary>
	/// <param name="vf"></param>
	public void PopViewFocus(ViewFocus vf)
	{
		if (focusViewStack.Contains (vf))
		{
			focusViewStack.Remove (vf); 
		}
	} 

	/// <summary>
	/// 得到当前的ViewFucos
	/// </summary>
	/// <value>The current.</value>
	public ViewFocus Current
	{
		get
		{ 
			if (focusViewStack.Count == 0 )
			{
				return null;
			}	
			return focusViewStack[focusViewStack.Count - 1];
		}
	} 

}
