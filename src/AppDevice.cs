/*
 * Returns the device identity record, persisted in a CRC-checked file. On the first call, or when
 * the file cannot be loaded, Get builds a new record, fills the ICCID/IMSI pair or the Android/MAC
 * pair, and saves it. Later calls parse the saved text. stDevice holds the fields and converts
 * them to and from one '%'-separated string.
 */
using UnityEngine;
using aeUnityEngine;
using aeCryptography;

public class AppDevice
{
	// ファイル名
	private const string FILE_NAME = "device.dat";

    //=========================================================================
	///@brief    端末情報の取得
    //=========================================================================

	public static stDevice Get()
	{
		stDevice device;

		// 端末情報の読み込み
		aeCRC32File file = new aeCRC32File();
		// A null buffer is the only case that creates and saves a new record.
		byte[] buf = file.Load(FILE_NAME);
		if(buf == null)
		{
			// ファイルがない場合は適当に情報を作る
			device = new stDevice();

			// The identifier is random and generated only here; after the save, later calls read
			// it back from the file.
			device.UIID			= (aeRandom.GetValue() * 10000.0f).ToString();
			
			device.ICCID		= GetIccId();
			device.imsi			= GetImsi();

			// もし繚乱値なら AndroidIDとMacAdressにて保存する
			if(device.ICCID == string.Empty || device.imsi == string.Empty)
			{
				// If either value is empty, both are cleared and the Android ID and MAC address
				// are stored instead.
				device.ICCID 		= string.Empty;
				device.imsi 		= string.Empty;
				device.AndroidID 	= GetAndroid();
				device.MacAddress 	= GetMacAdress();
			}

			// 書き出し
			file.Save(FILE_NAME, device.GetSaveData());
		}
		else
		{
			// The saved bytes are turned back into text and parsed in the order written by
			// GetSaveData.
			device = new stDevice(aeBinary.ConvertToString(buf));
		}

		return device;
	}

	//=========================================================================
	///@brief	UIID取得
	//=========================================================================

	private static string GetUiid()
	{
		return "0000000000001";
	}

	//=========================================================================
	///@brief	ICCID取得
	//=========================================================================
	
	private static string GetIccId()
	{
		return "0000000000001";
	}

	//=========================================================================
	///@brief	IMSI取得
	//=========================================================================
	
	private static string GetImsi()
	{
		return "0000000000001";
	}

	//=========================================================================
	///@brief	Android取得
	//=========================================================================

	private static string GetAndroid()
	{
		return "0000000000001";
	}

	//=========================================================================
	///@brief	MACアドレス取得
	//=========================================================================

	private static string GetMacAdress()
	{
		return "00-00-00-00-00-01";
	}

	//*************************************************************************
	///@brief	サーバでの情報とかなり異なる
	//*************************************************************************

	public struct stDevice
	{
		public string	UIID;
		public string	ICCID;
		public string	imsi;
		public string	AndroidID;
		public string	MacAddress;

		//=========================================================================
		///@brief	コンストラクタ
		//=========================================================================
		
		public stDevice(string buf)
		{
			// The text must hold at least five '%'-separated fields, so none of the values may
			// contain '%'.
			var datas			= buf.Split('%');
			
			UIID				= datas[0];

			ICCID				= datas[1];
			imsi				= datas[2];

			AndroidID			= datas[3];
			MacAddress			= datas[4];
		}

		//=========================================================================
		///@brief	情報の取得
		//=========================================================================
		
		public string GetSaveData()
		{
			// Fields never assigned stay null, and string.Join writes them as empty, so a reload
			// gives empty strings instead of null.
			return string.Join("%", new string[]{UIID, ICCID, imsi, AndroidID, MacAddress});
		}
	}
}
