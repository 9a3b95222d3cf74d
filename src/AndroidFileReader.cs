/*
 * Static wrapper that forwards file-existence checks and byte reads to a Java helper class. The
 * class is looked up once in the static constructor, and a positive result from the helper means
 * the file exists.
 */
using UnityEngine;

public static class AndroidFileReader {

    private static AndroidJavaClass assetHelper;
	
	static AndroidFileReader() {
        assetHelper = new AndroidJavaClass("com.DrasaVan.Utils.AssetHelper");
	}

	public static bool FileExist(string path) {
		return assetHelper.CallStatic<int>("FileExist", path) > 0;
	}
	
	public static byte[] ReadFile(string path) {
        return assetHelper.CallStatic<byte[]>("ReadFile", path);
	}
}
