using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

// The game's saved files, each read back by a fresh start on the same data folder: AppLocalUserData (UserData.txt),
// AppTransferID (__transfer_id), AppDevice's device data (aeCryptography.aeCRC32File, named by aeHash.aeMD5).
public class SaveDataTests : GameTest
{
	// A restart of the Player on the same phone.
	private GameSession Restart() { return new GameSession(m_server.Url, "TitleScene", m_game.DataPath); }

	[Fact]
	public void ATransferAtTheTitleTakesTheServersContactIdAndClearsTheSavedNames()
	{
		m_game.Invoke("AppLocalUserData", "SetUserName", "湊", "水瀬");
		m_game.Command("tap UIP_Title(Clone)/Transfer");
		m_game.Command("type UIP_TransferInputPopup(Clone)/Main/ID 1234567890123456");
		m_game.Command("tap UIP_TransferInputPopup(Clone)/Main/OK/Button");
		Assert.Contains("MainText [label \"データ引き継ぎを行いました。", m_game.Command("frames 30") + m_game.Screen());

		using (GameSession restarted = Restart())
		{
			Assert.Equal((string)m_server.GetUser(2)["contact_id"], (string)restarted.Invoke("AppLocalUserData", "GetContactID"));
			Assert.False((bool)restarted.Invoke("AppLocalUserData", "IsSaveName"));
		}
	}

	[Fact]
	public void ASavedTransferIdIsReadAfterARestartUntilDeleted()
	{
		m_game.Invoke("AppTransferID", "SaveID", "1234567890123456");
		using (GameSession restarted = Restart())
		{
			Assert.Equal("1234567890123456", (string)restarted.Invoke("AppTransferID", "GetID"));
			Assert.True((bool)restarted.Invoke("AppTransferID", "IsActive"));
			restarted.Invoke("AppTransferID", "Delete");
		}
		using (GameSession restarted = Restart()) Assert.Null((string)restarted.Invoke("AppTransferID", "GetID"));
	}

	[Fact]
	public void TheDeviceDataIsSavedMaskedUnderItsHashedNameAndReadBackAfterARestart()
	{
		string uiid = m_game.Invoke("AppDevice", "Get").UIID;
		string name = string.Concat(MD5.HashData(Encoding.UTF8.GetBytes("device.dat")).Select(b => b.ToString("x2")));
		byte[] saved = File.ReadAllBytes(Path.Combine(m_game.DataPath, name));
		Assert.DoesNotContain(uiid + "%", Encoding.UTF8.GetString(saved));

		using (GameSession restarted = Restart()) Assert.Equal(uiid, (string)restarted.Invoke("AppDevice", "Get").UIID);
	}

	// Data saved masked from an offset reads back whole when loaded from that offset.
	[Fact]
	public void DataSavedMaskedFromAnOffsetReadsBackWhole()
	{
		byte[] data = Encoding.UTF8.GetBytes("WG0000000001:水瀬 湊");
		m_game.New("aeCryptography.aeCRC32File").Save("offset.dat", data, 4, -1);
		using (GameSession restarted = Restart()) Assert.Equal(data, (byte[])restarted.New("aeCryptography.aeCRC32File").Load("offset.dat", 4));
	}
}
