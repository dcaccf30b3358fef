/*
 * Reads and clears a purchase receipt kept as a text file under the local user data path.
 * GetReceipt joins all loaded lines without separators and returns an empty string when the load
 * gives null.
 */
using UnityEngine;
using aeFile;

public class AppIOSPurchaseData
{
	const string FILE_NAME = "PurchasedReceipt.txt";

	public static string GetReceipt()
	{
		string receipt = string.Empty;

		string[]	text = brireZoFile.Load( GetPath() );

		if( text == null )	return receipt;

		for( int i = 0; i < text.Length; ++i )
		{
			receipt += text[i];
		}

		return receipt;
	}
				
	public static void Reset()
	{
		brireZoFile.Save( GetPath(), string.Empty );
	}

	static string GetPath()
	{
		return AppLocalUserData.GetLocalPath() + FILE_NAME;
	}
}
