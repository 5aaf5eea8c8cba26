/*
 * Maps request URLs to cache file paths on disk. A URL is first turned into a key, either by the
 * filter delegate set through setCacheKeyFilter or left unchanged. The key is then hashed with MD5
 * into a hex file name, which is appended to either the data cache directory or the image cache
 * directory. Both directories are set separately through their setters.
 */
using System.IO;

using UnityEngine;

using System.Security.Cryptography;

namespace DataSource.HttpCache
{
	/// <summary>
	/// 给客户端使用的HttpCache.
	/// </summary>
	public class RestHttpCache 
	{
		public delegate string CacheKeyFilterDelegate(string uri);
		
		private string mDiskCacheDirectory;
		
		private string mDiskImageCacheDirectory;
		
		private static readonly object lockHelper = new object();
		
		private static volatile RestHttpCache _instance = null;
		
		private event CacheKeyFilterDelegate cacheKeyFilter;
		
		/// <summary>
		/// Double-checked locking: the volatile field lets later calls skip the lock, and the
		/// second check inside the lock stops two threads from each creating an instance.
		/// </summary>
		public static RestHttpCache ShareInstance ()
		{
			if (_instance == null) {			
				lock (lockHelper)
				{	
					if(_instance == null){
						_instance = new RestHttpCache();
					}
				}
			}
			
			return _instance;
		}
		
		public void setCacheKeyFilter (CacheKeyFilterDelegate keyFilter)
		{
			// Plain assignment replaces any filter set earlier, so only the latest one applies.
			cacheKeyFilter = keyFilter;			
		}

		public string cacheKeyForURI(string url)
		{
			if (cacheKeyFilter != null) {
				return cacheKeyFilter(url);
			}else {
				return url;
			}
		}

		public string cachedFileNameForKey (string key)
		{
			MD5 md5Hasher = MD5.Create ();
			// ASCII encoding turns each non-ASCII character into '?', so keys that differ only in
			// such characters map to the same file name.
			byte[] data = System.Text.Encoding.ASCII.GetBytes (key);
			byte[] hash_result = md5Hasher.ComputeHash (data);
			
			System.Text.StringBuilder sBuilder = new System.Text.StringBuilder ();
			// Each of the 16 hash bytes becomes two uppercase hex digits, for example byte 10
			// gives "0A", so every name is 32 characters long.
			for (int i = 0; i < hash_result.Length; i ++) {
				sBuilder.Append(hash_result[i].ToString("X2"));
			}
			
			return sBuilder.ToString();
		}

		public void setDiskCacheDirectory (string directory)
		{
			mDiskCacheDirectory = directory;
		}
		
		public void setDiskImageCacheDirectory(string directory){
			mDiskImageCacheDirectory = directory;
		}
		
		
		public string getFileCachePath(string url){
			string key = cacheKeyForURI(url);				
			string cachedFileName = cachedFileNameForKey(key);
			
			// Plain concatenation adds no separator, so the directory string must already end with
			// one; an unset (null) directory yields the bare file name.
			string finalPath = mDiskCacheDirectory + cachedFileName;
			
			return finalPath;
		}				

		public string getImageCachePath(string url){
			string key = cacheKeyForURI(url);				
			string cachedFileName = cachedFileNameForKey(key);
			
			string finalPath = mDiskImageCacheDirectory + cachedFileName;
			
			return finalPath;
		}
	}
}
