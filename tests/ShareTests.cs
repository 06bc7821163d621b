/*
 * Gets network time for TimeMgr from a local Daytime server and checks that the clock keeps
 * running while the game is paused. Sharing a result gives energy once a day, and only after
 * network time is known; the share tip shows while that award can still be had.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ShareTests : GameTest
{
	/// <summary>
	/// Polls up to 500 times, 10 ms apart, stepping the engine each time so TimeMgr can finish. It
	/// returns when time is available or the polls run out.
	/// </summary>
	static void WaitForNetworkTime()
	{
		for (int n = 0; n < 500 && !TimeMgr.mInstance.IsAvailable(); n++)
		{
			Thread.Sleep(10);
			Engine.Step();
		}
	}

	[Fact]
	public void TimeMgrTakesTheTimeFromTheDaytimeServerAfterOneThatFailsAndCountsItOnWhilePaused()
	{
		// One listener stands for both servers of the list: it closes the first connection with no
		// answer and answers the next with the time.
		var servers = new TcpListener(IPAddress.Loopback, 13);
		servers.Start();
		Task.Run(() =>
		{
			servers.AcceptTcpClient().Close();
			using (var client = servers.AcceptTcpClient()) client.GetStream().Write(Encoding.ASCII.GetBytes(DaytimeServer.Line(DateTime.UtcNow)));
		});
		ToMenu(EVersionType.EVT_None);
		// Both entries point at the one listener, and the list is set before the network is made
		// reachable.
		TimeMgr.mInstance.daytimeServerAry = new[] { "127.0.0.1", "127.0.0.1" };
		Engine.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		WaitForNetworkTime();
		servers.Stop();
		// The closed first connection is passed over without an exception reaching the log.
		Assert.DoesNotContain("Exception", log.ToString());
		DateTime start = TimeMgr.mInstance.Now();
		Assert.True(Math.Abs((start - DateTime.Now).TotalSeconds) < 5);
		Do("wait 3");
		// Three seconds of play move the clock on by 2 to 3 s.
		Assert.InRange((TimeMgr.mInstance.Now() - start).TotalSeconds, 2, 3);
		Time.timeScale = 0f;
		Do("wait 3");
		// With timeScale at 0 the clock still moves 3 s further, so it does not follow scaled
		// time.
		Assert.InRange((TimeMgr.mInstance.Now() - start).TotalSeconds, 5, 6);
	}

	[Fact]
	public void ShareGivesThirtyEnergyOnceADayAndTheTipShowsWhileItIsToBeHad()
	{
		// The server is only needed until the time arrives; the time stays available after it is
		// disposed.
		using (new DaytimeServer())
		{
			Engine.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			ToGame();
			WaitForNetworkTime();
		}
		Crash();
		// While the share award is available, the result shows the third tip of either list.
		Do("wait 6");
		var tips = Obj("Tip").GetComponent<TipText>();
		Assert.Contains(TextOf("Tip"), new[] { tips.tipTextList_en[2], tips.tipTextList_cn[2] });
		int energy = GlobalData.sEnergyCnt;
		Do("press ResultShareBtn");
		Do("wait 0.1");
		// The first share adds 30 energy, updates the shown count and saves icon.png in the save
		// folder.
		Assert.Equal(energy + 30, GlobalData.sEnergyCnt);
		Assert.Equal("X" + (energy + 30), TextOf("EnergyCnt"));
		Assert.True(File.Exists(Path.Combine(saveDir, "icon.png")));
		// A second share the same day adds nothing.
		Do("press ResultShareBtn");
		Do("wait 0.1");
		Assert.Equal(energy + 30, GlobalData.sEnergyCnt);
		Assert.False(SocialMgr.mInstance.CanGiveShareAward());
	}

	[Fact]
	public void WithoutNetworkTimeAShareOfTheSharePageGivesNoEnergy()
	{
		ToMenu(EVersionType.EVT_None);
		Do("press ShareBtn");
		Do("wait 0.1");
		// With no network time the share still goes through and logs its text, but no energy is
		// given.
		Assert.Contains("哦！http://www.game-studio.example/DeepInTheUniverseSailing.html\"", log.ToString());
		Assert.Contains("分享成功", log.ToString());
		Assert.Equal(0, GlobalData.sEnergyCnt);
	}
}
