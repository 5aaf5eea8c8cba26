/*
 * WebClient subclass that keeps the last request it built so StatusCode() can read that response's
 * status. It applies a 5 second timeout and sends each request through a WebProxy set to the
 * target host's resolved address and port. It also holds the trailing-bytes check the image tasks
 * use to reject downloaded or cached data.
 */
using UnityEngine;
using System.Net;
using System;

//自定义的webclient
//使用wrapper来存储和得到statuscode
public class WebClientWrapper : WebClient
{
	private WebRequest mRequest;
	
	public WebClientWrapper() :base()
	{
	}
	
	private static int DEFUAULT_REQUEST_TIMEOUT =5 * 1000;
	protected override WebRequest GetWebRequest(Uri address)
	{
		WebRequest request = base.GetWebRequest(address);
		if (request != null)
			request.Timeout = DEFUAULT_REQUEST_TIMEOUT; 
		
		//需要保存信息
		mRequest = request;
		
		// The proxy host is whatever Domain2Ip returns for the target host, paired with the target
		// URL's own port.
		Proxy = new WebProxy(Domain2Ip(address.Host), address.Port);
		return request;
	}
	
	/// <summary>
	/// Throws InvalidOperationException before any request has been made, or when the stored
	/// request's response is not an HttpWebResponse.
	/// </summary>
	public HttpStatusCode StatusCode()
	{
		if (mRequest == null)
		{
			throw new InvalidOperationException("Unable to retrieve the status code, maybe you haven't made a request yet.");
		}
		HttpStatusCode statuscode;
		HttpWebResponse response;
		try {
			response = base.GetWebResponse(mRequest) as HttpWebResponse;
		} catch (WebException e) {
			response = e.Response as HttpWebResponse;
		}
		if (response != null)
		{
			statuscode = response.StatusCode;
		}
		else
		{
			throw new InvalidOperationException("Unable to retrieve the status code, maybe you haven't made a request yet.");
		}
		return statuscode;
	}

	/// <summary>
	/// Returns the first resolved address as text; on any failure it returns the exception's
	/// message instead.
	/// </summary>
	public static string Domain2Ip(string domain) 
	{ 
		string retIP = string.Empty; 
		
		try 
		{ 
			IPHostEntry hostinfo = Dns.GetHostByName(domain); 
			IPAddress[] address = hostinfo.AddressList; 
			retIP = address[0].ToString(); 
		} 
		catch (Exception e) 
		{ 
			retIP = e.Message; 
		} 
		
		return retIP; 
	} 
	
	/// <summary>
	/// Scans the last 5% of the bytes from the end and returns true at the first non-zero byte. For
	/// 1000 bytes, indices 999 down to 950 are checked. For 20 bytes, only index 19 is checked (19
	/// &gt;= 19.0). Fewer than 20 bytes, or an empty array, always give false, and a null array
	/// throws.
	/// </summary>
	public static bool isValidImage(byte[] imageData)
	{
		for (int i = imageData.Length - 1; i >= imageData.Length * 0.95; i-- )
		{
			if(imageData[i] != 0)
			{
				return true;
			}
		}
		
		return false;
	}
}
