/*
 * Checks the networked match in the Multiplayer scene, where PhotonNetwork.player is this side,
 * otherPlayers[0] is the rival, PlayerTank is the local tank and RivalTank is its remote copy.
 * Join opens the scene with no saved state and waits 0.1 s for the spawn. The tests then compare
 * Photon custom properties with tank fields, PlayerPrefs and the printed RPC lines.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
    static TankController Own
    {
        get { return Play.Get<TankController>("PlayerTank"); }
    }

    static TankController Rival
    {
        get { return Play.Get<TankController>("RivalTank"); }
    }

    static object Property(PhotonPlayer player, string key)
    {
        return player.customProperties[key];
    }

    static void Join()
    {
        Play.Open("Multiplayer");
        Play.Run("wait 0.1");
    }

    [Fact]
    public void JoiningSpawnsOwnTankAndMarksTheOthers()
    {
        Join();
        Assert.Equal(20, System.Math.Abs(Own.transform.position.x));
        // Health is stored as a float and the counts as ints, so the expected 3f must be a float
        // to equal the boxed value.
        Assert.Equal((3f, 0, 0), (Property(PhotonNetwork.player, "Player.Health"), Property(PhotonNetwork.player, "Player.FragCount"), Property(PhotonNetwork.player, "Player.DeathCount")));
        Assert.Null(Rival.GetComponent<Rigidbody>());
        // The copy has no Rigidbody and sits on layer 8, Enemy in the LayerMask table, on both its
        // root and its body.
        Assert.Equal((8, 8), (Rival.gameObject.layer, Rival.body.gameObject.layer));
        Assert.Equal("Rival", Rival.MultiplayerHealthBar.playerName.text);
        Assert.False(Own.MultiplayerHealthBar.gameObject.activeInHierarchy);
        Assert.Equal("Player", Play.Get<Text>("PlayerName").text);
    }

    [Fact]
    public void LethalHitsCountOnceAndTheTankRevives()
    {
        Join();
        Play.Run("call PlayerTank YouHited 1001 2001", "wait 0.1");
        Assert.Equal((2f, "2 / <color=green>3</color>"), (Property(PhotonNetwork.player, "Player.Health"), Play.Get<Text>("PlayerHealth").text));
        // The first hit took 3 lives to 2. The next two end the life, and the last lands on a dead
        // tank, which must not add a second death or frag; State true marks the dead tank.
        Play.Run("call PlayerTank YouHited 1001 2001", "call PlayerTank YouHited 1001 2001", "call PlayerTank YouHited 1001 2001");
        Assert.Contains("RPC OnDeath(1, 2) sent to the others", Play.Printed);
        Assert.Equal((1, 1, true), (Property(PhotonNetwork.player, "Player.DeathCount"), Property(PhotonNetwork.otherPlayers[0], "Player.FragCount"), Property(PhotonNetwork.player, "Player.State")));
        Assert.Equal(1, PlayerPrefs.GetInt("Deaths"));
        Assert.False(Own.body.GetComponent<Renderer>().enabled);

        // 1.1 s after death the tank is back at x = ±20 with 3 lives but still hidden, and another
        // second makes it visible with State false.
        Play.Run("wait 1.1");
        Assert.Equal((3, 3f), (Own.lifes, Property(PhotonNetwork.player, "Player.Health")));
        Assert.Equal(20, System.Math.Abs(Own.transform.position.x));
        Assert.False(Own.body.GetComponent<Renderer>().enabled);
        Play.Run("wait 1");
        Assert.True(Own.body.GetComponent<Renderer>().enabled);
        Assert.Equal(false, Property(PhotonNetwork.player, "Player.State"));
    }

    [Fact]
    public void FragIsCreditedOnTheKillersSideOnly()
    {
        Join();
        // Only the call with 1 is expected to credit the local frag count and the stored Kills.
        Play.Run("call RivalTank AddSelfFrag 2");
        Assert.Equal(0, Play.Get<Gameplay>("Gameplay").frags);
        Play.Run("call RivalTank AddSelfFrag 1");
        Assert.Equal(1, Play.Get<Gameplay>("Gameplay").frags);
        Assert.Equal(1, PlayerPrefs.GetInt("Kills"));
    }

    [Fact]
    public void StateIsWrittenByTheOwnTankAndReadByTheCopy()
    {
        Join();
        // This is a writing stream, and the local tank's first serialized value is its position.
        PhotonStream sent = new PhotonStream(true);
        Own.photonView.Serialize(sent);
        Assert.Equal(Own.transform.position, sent.ReceiveNext());

        PhotonNetwork.otherPlayers[0].customProperties["Player.Health"] = 2f;
        PhotonNetwork.otherPlayers[0].customProperties["Player.State"] = true;
        // The copy eases toward the synced point (3, 0, 5) within 2 s, and with State true it
        // hides its shadow and health bar.
        Play.Run("sync RivalTank 3 0 5", "wait 2");
        Assert.InRange((Rival.transform.position - new Vector3(3, 0, 5)).magnitude, 0, 0.01f);
        Assert.Equal(2, Rival.multiplayerDisplayHealth);
        Assert.False(Rival.GetComponent<DrawTankShadow>().enabled);
        Assert.False(Rival.MultiplayerHealthBar.canvasGroup.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ShotIsSentAndTheCopyFires()
    {
        Join();
        Play.Run("touch 0 10", "wait 0.1");
        Assert.Contains("RPC Fire() sent to the others", Play.Printed);
        Play.Run("call RivalTank Fire");
        Assert.Contains("RivalTank (remote copy) fires 1 projectile(s)", Play.Printed);
    }
}
