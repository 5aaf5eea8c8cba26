/*
 * Unity component that receives event messages from native code, which reaches it through the
 * object name and method name returned by EventObjectName and EventFunctionName.
 * postEventFromNative parses each message as JSON and passes the what, ext1 and ext2 integers to
 * every registered handler. The component also creates a Loom in Awake and forwards Start, Update
 * and OnDisable to it.
 */
using UnityEngine;

namespace BriviVia
{
	/***
	 * EventLoop
	 * 	：向C#统一报告Java端的操作，是Java端的Event和C#末端分辨具体操作的一个类。
	 */
	public class EventLooper : MonoBehaviour 
	{
		private Loom mLoom;

		private void Awake()
		{
			mLoom = new Loom();
			mLoom.Awake ();
		}

		private void OnDestroy()
		{ }

		private void Start()
		{
			if(mLoom != null)
			{
				mLoom.Start ();
			}
		}

		private void Update()
		{
			if(mLoom != null)
			{
				mLoom.Update ();
			}
		}

		private void OnDisable()
		{
			if(mLoom != null)
			{
				mLoom.OnDisable ();
			}
		}

		public delegate void EventHandle(int what, int arg1, int arg2);

		private EventHandle mEventHandle;

		public void registerEventHandle(EventHandle handle)
		{
			// Delegate += builds a multicast chain, so several handlers can be registered and each
			// is called in registration order.
			mEventHandle += handle;
		}

		public void unregisterEventHandle(EventHandle handle)
		{
			mEventHandle -=handle;
		}

		public static string EventObjectName()
		{ return "EventLooper"; }

		public static string EventFunctionName() 
		{ return "postEventFromNative"; }

		private void fieldNotFound(string name)
		{//没有找到匹配的字段
			BoxLog.debugError ("The " + name + " filed is not found");
		}
  
		void postEventFromNative(string eventMessage)
		{
			JSONObject jsonObject = new JSONObject(eventMessage);
			// Each value starts at 0; a field GetField cannot find is reported by name through
			// fieldNotFound.
			int what = 0; int ext1 = 0; int ext2 = 0;
			jsonObject.GetField(ref what, "what", fieldNotFound);
			jsonObject.GetField(ref ext1, "ext1", fieldNotFound);
			jsonObject.GetField(ref ext2, "ext2", fieldNotFound);
			BoxLog.debug ("postEventFromNative jsonObject : " + jsonObject.ToString() + " what : " + what + " ext1 : " + ext1 + " ext2 : " + ext2);
			mEventHandle(what, ext1, ext2);
		}
	}
}
