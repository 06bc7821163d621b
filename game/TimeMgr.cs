using UnityEngine;
using System.Collections;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System;
using System.Text;

/// <summary>
/// Gets the time once over the Daytime protocol on port 13, then advances it locally in whole
/// seconds of real time.
/// </summary>
public class TimeMgr : MonoBehaviour
{
	private DateTime mTime;			// 从网络上获取的时间
	private bool mTimeAvailable;	// 是否获取到网络时间
	private float timeElapsed = 0.0f;

	public static TimeMgr mInstance = null;

	//Daytime protocol RFC 867
	// A setting: the Daytime servers asked in turn.
	public string[] daytimeServerAry = new string[]
	{
		"time-nw.nist.gov",
		"5time.nist.gov",
		"time-a.nist.gov",
		"time-b.nist.gov",
		"tick.mit.edu",
		"time.windows.com",
		"clock.sgi.com",
	};

	void Start () 
	{
		// Set in Start, not Awake, so code running in other Awake methods sees null.
		mInstance = this;
		StartCoroutine( CheckInternetAndGetTime() );
	}

	IEnumerator CheckInternetAndGetTime()
	{
		//等待连接到可用网络
		while( Application.internetReachability == NetworkReachability.NotReachable )
		{
			yield return new WaitForSeconds( 2 );
		}
		//获取时间
		Thread thread = new Thread( new ThreadStart(LoadInterNetTime) );
		thread.Start(); 
	}

	void LoadInterNetTime()
	{
		mTimeAvailable = false;
		// Retries the whole server list every 2 s until one answers; the thread never gives up.
		while( !mTimeAvailable )
		{
			int port = 13;
			foreach( string server in daytimeServerAry )
			{
				// Each server gets a socket of its own: one that was closed or failed can't connect
				// again.
				Socket socket = new Socket( AddressFamily.InterNetwork , SocketType.Stream , ProtocolType.Tcp );
				socket.ReceiveTimeout = 10000;
				try
				{
					IPHostEntry ipEntry = Dns.GetHostEntry( server );
					IPAddress ipAddress = ipEntry.AddressList[0];
					IPEndPoint ipEndPoint = new IPEndPoint( ipAddress , port );
					socket.Connect( ipEndPoint );
					if ( socket.Connected )
					{
						byte[] buffer = new byte[1024];
						int readBytes;
						int totalBytes = 0;
						StringBuilder stringBuilder = new StringBuilder();	
						UTF8Encoding utf8Encoding = new UTF8Encoding();
						// Reads until the server closes the connection; ReceiveTimeout bounds each
						// read to 10 s.
						while( (readBytes = socket.Receive( buffer, 0 ,buffer.Length , SocketFlags.None)) > 0 )
						{
							totalBytes += readBytes;	
							stringBuilder.Append( utf8Encoding.GetString( buffer,0, readBytes ) );	
						}
						socket.Close();
						if ( totalBytes > 0 )
						{
							// A reply like "JJJJJ YY-MM-DD HH:MM:SS ..." becomes "20YY-MM-DD
							// HH:MM:SSZ"; any other layout throws and the next server is tried.
							string[] date = stringBuilder.ToString().Split(' ');
							date[0] = "20" + date[1] + " " + date[2] + "Z";
							// Because of the Z suffix, Parse converts the result to local time, so
							// daily keys follow the local date.
							mTime = DateTime.Parse( date[0] );
							Debug.Log(mTime.ToString());
							mTimeAvailable = true;
							break;
						}
					}
				}
				catch(Exception e)
				{
					socket.Close();
					Debug.Log( "Exception:" + e.ToString() );
				}
			}
			//等待2秒继续尝试
			if ( !mTimeAvailable )
			{
				Thread.Sleep( 2000 );
			}
		}
	}

	void Update()
	{
		if ( mTimeAvailable )
		{
			// Real time, so the clock runs on while the game is paused and after long frames.
			timeElapsed += Time.unscaledDeltaTime;
			// Adds whole seconds only; the leftover fraction carries into the next frame.
			if ( timeElapsed > 1.0f )
			{
				mTime = mTime.AddSeconds( (int)timeElapsed );
				timeElapsed -= (int)timeElapsed;
			}

		}
	}

	// 检查当前时间是否可用
	public bool IsAvailable()
	{
		return mTimeAvailable;
	}

	// 返回当前的时间
	public DateTime Now()
	{
		// Returns DateTime.MinValue until a time is fetched, so callers should check IsAvailable
		// first.
		if ( mTimeAvailable )
		{
			return mTime;
		}
		else
		{
			return DateTime.MinValue;
		}
	}


}
