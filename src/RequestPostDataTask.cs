/*
 * Sends an object as a JSON POST body and converts the JSON reply to T. PreCall does no work and
 * returns default(T). Call serializes mBody with JsonParseHelper.toJSON, sends it with PostHttp
 * and parses the response with doParseJson, logging and returning default(T) on any exception.
 * RequestPostDataTaskFinishedHandler reports code 0 with the parsed object, or -1 with a message,
 * to the completion callback.
 */
using UnityEngine;
using System.Net;
using Executors;
using System;

public class RequestPostDataTask<T> : BaseTask<T>
{
    private string mUrl;
    private object mBody;
    private bool mUseConverter = true; // 是否使用json转换成对象

    public DataSourceProxy.RequestCmsDataInfoCompletion<T> mCompletion;

    public RequestPostDataTask( string url, 
        						object body,
        						DataSourceProxy.RequestCmsDataInfoCompletion<T> completion,
        						bool useConverter )
    {
        mUrl = url;
        mBody = body;
        mCompletion = completion;
        mUseConverter = useConverter;
    }

    public override T PreCall()
    {  
        return default(T);
    }

    /// <summary>
    /// HTTP error statuses surface as WebException from GetResponse, so they end up in the catch
    /// block and give default(T).
    /// </summary>
    public override T Call(T preResult) 
    {

        BoxLog.debug("RequestPostDataTask Call =" + preResult );

        try
        {
            string postData = JsonParseHelper.toJSON(mBody);

            BoxLog.debug("RequestPostDataTask postData =" + postData + " mUrl = " + mUrl);
            string responceContext = PostHttp(mUrl, postData);
            
            BoxLog.debug("RequestPostDataTask responceContext=" + responceContext );

            T retObject = JsonParseHelper.doParseJson<T>(responceContext, mUseConverter);

            return retObject;
        }
        catch( System.Exception e )
        {
            BoxLog.debug("RequestPostDataTask Exception=" + e.StackTrace 
					+ " \nsouce = " + e.Source
					+ "\nmessage = " + e.Message
					+ ",mUrl=" + mUrl
					+ "\ndata = " + e.Data
					+ "\ninner" + e.InnerException
					+ "\nlink = " + e.HelpLink);
        }
        
        return default(T);
    }
    
	/// <summary>
	/// Assigning ServicePointManager.ServerCertificateValidationCallback changes a static setting,
	/// so it applies to every later HTTPS request in the process, not just this one. The request
	/// has a 20 second timeout and the whole response body is read as text.
	/// </summary>
	private string PostHttp(string url, string body)
	{
		ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
		
		System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);

		req.ContentType = "application/json";
		req.Method = "POST";
		req.Timeout = 20000;

		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(body);
		// ContentLength must be set before GetRequestStream and counts UTF-8 bytes, not
		// characters: the body "é" has one character but a length of 2.
		req.ContentLength = bytes.Length;
		
		using (System.IO.Stream os = req.GetRequestStream())
		{
			os.Write(bytes, 0, bytes.Length);
		}
		System.Net.HttpWebResponse respon = (System.Net.HttpWebResponse)req.GetResponse();
		
		System.IO.StreamReader sr = new System.IO.StreamReader(respon.GetResponseStream());
		string results = sr.ReadToEnd();
		respon.Close();
		sr.Close();
		req.Abort();

		respon.Close();

		return results;
	}

	/// <summary>
	/// Accepts the server certificate only when SslPolicyErrors is None, so any chain or name error
	/// makes the request throw.
	/// </summary>
	private bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
	{
		return errors == System.Net.Security.SslPolicyErrors.None;
	}

	/// <summary>
	/// Like the image handler, this calls mCompletion without a null check. The failure text is the
	/// same "Download File Error" used by the GET task.
	/// </summary>
	public static void RequestPostDataTaskFinishedHandler(ICallable<T> task, Future<T> result)
	{
		RequestPostDataTask<T> getTask = (RequestPostDataTask<T>)task;
		if (result != null && result.GetResult() != null) {

			getTask.mCompletion(0, string.Empty, result.GetResult());
		}else
		{
			getTask.mCompletion(-1, "Download File Error", default(T));
		}
	}

}
