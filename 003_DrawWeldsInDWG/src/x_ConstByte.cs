/*
 * Turns each stored byte array into an ASCII string by XOR-ing every byte with a keystream drawn
 * from a caller-supplied 256-entry table. Each public getter passes one fixed array and the table
 * to Coding, which makes the keystream by swapping table entries step by step.
 */
using System;
using System.Text;

namespace DrawWeldsInDWG {
  internal static class x_ConstByte {

    public static string GetTest( byte[] S ) {
      return Encoding.ASCII.GetString( Coding( InitString, S ) );
    }
    public static string GetRegPath( byte[] S ) {
      return Encoding.ASCII.GetString( Coding( RegDir, S ) );
    }
    public static string GetKeyName( byte[] S ) {
      return Encoding.ASCII.GetString( Coding( Key_LicenseString, S ) );
    }
    /// <summary>
    /// S is permuted in place, so a second call with the same array starts from the changed table,
    /// not the original one. S needs at least 256 entries because i, j and the lookup index all run
    /// from 0 to 255. The output is as long as data, and empty data gives an empty result.
    /// </summary>
    private static byte[] Coding( byte[] data, byte[] S ) {
      byte[] Key = new byte[ data.Length ];
      int i = 0;
      int j = 0;
      for( int k = 0; k < data.Length; k++ ) {
        i = ( i + 1 ) % 256;
        j = ( j + S[i] ) % 256;
        byte temp = S[i];
        S[i] = S[j];
        S[j] = temp;
        byte t = S[ ( S[i] + S[j] ) % 256 ];
        Key[k] = (byte)( data[k] ^ t );
      }
      return Key;
    }
    /// <summary>
    /// Writes the bytes as decimal text joined by dashes, so {1, 20, 255} gives "1-20-255". An
    /// empty array throws, because the last index is -1.
    /// </summary>
    private static string ByteToString( byte[] data ) {
      string result = "";
      for( int i = 0; i < data.Length - 1; i++ ) {
        byte item = data[i];
        result += item.ToString() + "-";
      }
      result += data[data.Length - 1].ToString();
      return result;
    }
    /// <summary>
    /// Reverses ByteToString, so "1-20" gives {1, 20}. Convert.ToByte throws on a part that is not
    /// a number or is above 255.
    /// </summary>
    private static byte[] StringToByte( string str ) {
      string[] arr = str.Split( new char[] { '-' } );
      byte[] result = new byte[ arr.Length ];
      for( int i = 0; i < arr.Length; i++ ) {
        result[i] = Convert.ToByte( arr[i] );
      }
      return result;
    }


    // key table (256 bytes), supply the real key here
    public static byte[] Start = new byte[ 256 ];


    // string for registration
    public static byte[] InitString = { 247, 135, 189, 138, 168 };

    // registry directory
    public static byte[] RegDir = { 5, 109, 207, 64, 58, 35, 33, 11, 157, 89, 84, 148, 
    213, 138, 247, 148, 44, 25, 59, 108, 238, 205, 58, 224, 140, 73, 30 };

    // license key name
    public static byte[] Key_LicenseString = { 170, 55, 27, 164, 12, 1 };
  }
}
