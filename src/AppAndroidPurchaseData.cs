/*
 * Reads and clears two stored strings, a receipt and a signature, each kept in its own file under
 * the folder given by AppLocalUserData.GetLocalPath. Each getter returns the first loaded line, or
 * an empty string when the load yields null.
 */
using UnityEngine;
using aeFile;

public class AppAndroidPurchaseData   {

	private const string RECEIPT_FILE_NAME    = "AndroidReceiptData";
	private const string SIGNATURE_FILE_NAME = "AndroidSignatureData";
	
	public static string GetReceipt()
	{
		string[] data = aeFile.brireZoFile.Load( GetPath( RECEIPT_FILE_NAME ) );
		string result = string.Empty;
		if ( null != data ) {
			// Only element 0 is read; any later lines in the file are ignored.
			result = data[0];
		}
		return result;
	}



	public static string GetSignature()
	{
		string[] data = aeFile.brireZoFile.Load( GetPath( SIGNATURE_FILE_NAME ) );
		string result = string.Empty;
		if ( null != data ) {
			result = data[0];
		}
		return result;
	}

	public static void Reset()
	{
		// Reset overwrites both files with an empty string rather than removing them.
		aeFile.brireZoFile.Save( GetPath( RECEIPT_FILE_NAME) ,string.Empty);
		aeFile.brireZoFile.Save( GetPath( SIGNATURE_FILE_NAME) ,string.Empty);
	}


    /// <summary>
    /// 指定のパスの先頭にパスを足して返す
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private static string GetPath( string path )
    {
        return AppLocalUserData.GetLocalPath() + path;
    }

}
