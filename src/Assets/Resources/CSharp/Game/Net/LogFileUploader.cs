/*
 * Uploads a log text to a fixed server URL as a multipart form from a coroutine. StartUpload
 * stores the id, content and file name in fields and then starts UploadLog by name. Unity runs a
 * started coroutine at once up to its first yield, so the form is built from the values just set.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Text;
using System.IO.Compression;

public class LogFileUploader : MonoBehaviour {

	public static string url = "http://203.0.113.10:8888/LoggerUploader.php";

	private string unique_id;
	private string content;
	private string name;

	public void StartUpload(string unique_id, string content, string name) {
		this.unique_id = unique_id;
		this.content = content;
		this.name = name;
		StartCoroutine("UploadLog");
	}
	
	private static byte[] Compress(string text)
	{
		using (MemoryStream ms = new MemoryStream())
		{
			using (GZipStream gzip = new GZipStream(ms, CompressionMode.Compress))
			{
                using (StreamWriter sw = new StreamWriter(gzip))
                {
                    sw.Write(text);
                    sw.Flush();
                }
			}
			byte[] ret = ms.ToArray();
			return ret;
		}
	}
	
	IEnumerator UploadLog() {
		
		// The content goes as UTF-8 bytes under the form field "file", with the given file name
		// and an XML content type; "logdir" carries unique_id.
		byte[] logData = Encoding.UTF8.GetBytes(content);

		WWWForm form = new WWWForm();
		Debug.Log(logData.Length);
		Debug.Log(content.Length);
		Debug.Log(unique_id);

		form.AddField("action", "PvPLogUpload");
		form.AddField("logdir", unique_id);
		form.AddField("file", "file");
		form.AddBinaryData("file", logData, name, "text/xml");
		WWW w = new WWW(url,form);

		// Yielding the WWW suspends the coroutine until the request finishes; the response is not
		// read.
		yield return w;
	}
}
