/*
 * Masks a string by adding a repeating key character to each character and unmasks it by
 * subtracting the same character. Both methods index the key by position modulo its length, so the
 * two calls must use the same position for each character.
 */
using System.Text;
using UnityEngine;
public class StringMyEncode : MonoBehaviour
{
	/// <summary>
	/// 密钥
	/// </summary>
	private static string key = "136269875412539541122489762541366987412536952152358215612646124696171332165465491349135691167156414165";

	/// <summary>
	/// Encode密钥，以避免明码数据
	/// </summary>
	/// <param name="source">需要被加密的字符串</param>
	/// <returns>加密后的码串</returns>
	public static string encode( string source )
	{
		int sourceLength = source.Length;
		int keyLength;

		StringBuilder stringBuilder = new StringBuilder();
		char c;
		char k;
		for ( int i = 0; i < sourceLength; i++ )
		{
			c = source[ i ];
			keyLength = key.Length;
			k = key[ i % keyLength ];
			// With key character '1' (49), 'A' (65) becomes 114, 'r'; the sum is cast to char
			// without any wrapping.
			stringBuilder.Append(  ( char )( c + k ) );
		}
		string sss = stringBuilder.ToString();
		return sss;
	}

	/// <summary>
	/// 根据密钥解码
	/// </summary>
	/// <param name="source">"编码后的数据"</param>
	/// <returns>原始的被加密前的数据</returns>
	public static string deEncode( string source )
	{
		StringBuilder stringBuilder = new StringBuilder();
		int sourceLength = source.Length;
		int keyLength = key.Length;
		char c;
		char k;

		for ( int i = 0; i < sourceLength; i++ )
		{
			c = source[ i ];
			k = key[ i % keyLength ];
			// Reverses encode: 114 minus 49 gives 65, 'A' again. The +256 branch is taken only
			// when the key character exceeds the input character.
			stringBuilder.Append( ( char )( ( ( k > c ) ? ( c + 256 - k ) : ( c - k ) ) ) );
		}
		return stringBuilder.ToString();
	}
}
