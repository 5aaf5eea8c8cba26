/*
 * Makes writes to the same file path run one at a time across threads. CommitLockedWriteRequest
 * finds or creates a per-path entry that holds its own lock and a reference count. It then runs
 * the caller's delegate under that lock, decrements the count, and drops the entry once no caller
 * is using it. Writes to different paths can run in parallel.
 */
using System;
using System.Collections.Generic;

public class FileWriteProxy
{
	private static FileWriteProxy _instance;
	private static object lockHelper = new object();
	
	private LinkedList<FileWriteRequestItem> mFileWriteRequestQueue;
	
	private object mWriteQueueLock;
	
	public static FileWriteProxy Instance()
	{
		if (_instance == null) {
			lock (lockHelper) {
				if (_instance == null) {
					_instance = new FileWriteProxy();
					_instance.mWriteQueueLock = new object();
					_instance.mFileWriteRequestQueue = new LinkedList<FileWriteRequestItem>();					
				}
			}
		}
		
		return _instance;
	}
	
	public void CommitLockedWriteRequest(string writePath, LockedWriteRequest lockedWriteRequest)
	{		
		FileWriteRequestItem matchItem = null;
		// The queue lock covers the lookup, the creation and the count increment together, so two
		// callers for one path always get the same entry.
		lock (mWriteQueueLock){								
			foreach (FileWriteRequestItem writeItem in mFileWriteRequestQueue) {
				if (writeItem.mWritePath.Equals(writePath)) {
					matchItem = writeItem;
					break;
				}
			}
			
			if (matchItem == null) {
				matchItem = new FileWriteRequestItem();
				matchItem.mWritePath = writePath;
				matchItem.mLock = new object();
				
				matchItem.mRefCount = 0;
				
				mFileWriteRequestQueue.AddLast(matchItem);
			}	
			
			matchItem.mRefCount ++;	
		}
		
		// This lock is taken outside the queue lock, so a long write does not hold up callers
		// working on other paths.
		lock (matchItem.mLock) {
			lockedWriteRequest();	
		}
		
		lock (mWriteQueueLock){
			matchItem.mRefCount --;
			
			// Removing the entry only at zero keeps it alive while another caller is waiting on
			// its lock. For example, two writers raise the count to 2, the first leaves 1, and the
			// second removes the entry.
			if (0 == matchItem.mRefCount) {
				mFileWriteRequestQueue.Remove(matchItem);
			}
		}		
	}
	
	public delegate void LockedWriteRequest();
	
	
	
	private class FileWriteRequestItem
	{
		public object mLock;
		public string mWritePath;
		public volatile int mRefCount;
	}
}
