/*
 * Converts between JSON text and aeJsonData trees with System.Text.Json. UnSerialize parses the
 * text into a JsonDocument, and ToJsonData walks it recursively into object, array and scalar
 * nodes. Serialize passes the tree to Write, which walks it recursively into a Utf8JsonWriter over
 * a memory stream; the bytes are then decoded as UTF-8. The two option sets are static and
 * read-only, and every call shares them.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace aeJson
{
	/// <summary>
	/// JSON文字列と aeJsonData の変換.
	/// </summary>
	public static class aeJsonMapper
	{
		/// <summary>
		/// Lenient input: a trailing comma before a closing bracket and comments in the text are
		/// accepted and skipped instead of failing the parse.
		/// </summary>
		private static readonly JsonDocumentOptions READ_OPTIONS = new JsonDocumentOptions
		{
			AllowTrailingCommas	= true,
			CommentHandling		= JsonCommentHandling.Skip,
		};

		private static readonly JsonWriterOptions WRITE_OPTIONS = new JsonWriterOptions
		{
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
		};

		/// <summary>
		/// JSON文字列を解析する.
		/// </summary>
		/// <param name="json">JSON文字列.</param>
		/// <param name="error">解析に失敗した時 true.</param>
		/// <returns>解析結果(失敗時とJSONのnullは null).</returns>
		public static aeJsonData UnSerialize( string json, ref bool error )
		{
			try
			{
				using( JsonDocument document = JsonDocument.Parse( json, READ_OPTIONS ) )
				{
					// A document that is only null gives a null result with error false, so only
					// the flag tells a failure from a JSON null.
					aeJsonData data = ToJsonData( document.RootElement );
					error = false;
					return data;
				}
			}
			catch( Exception e )
			{
				// Only parse failures set error: malformed text throws JsonException, and a null
				// string throws ArgumentNullException, which is an ArgumentException; any other
				// exception is rethrown.
				if( !( e is JsonException ) && !( e is ArgumentException ) ) throw;
				error = true;
				return null;
			}
		}

		/// <summary>
		/// JSON文字列にする.
		/// </summary>
		public static string Serialize( aeJsonData data )
		{
			using( MemoryStream stream = new MemoryStream() )
			{
				// Disposing the writer flushes its buffered bytes, so ToArray must come after this
				// block or the text may be cut short.
				using( Utf8JsonWriter writer = new Utf8JsonWriter( stream, WRITE_OPTIONS ) )
				{
					Write( writer, data );
				}
				return Encoding.UTF8.GetString( stream.ToArray() );
			}
		}

		private static aeJsonData ToJsonData( JsonElement element )
		{
			switch( element.ValueKind )
			{
			case JsonValueKind.Object:
				{
					aeJsonData data = new aeJsonData();
					data.SetJsonType( aeJsonData.eType.Object );
					foreach( JsonProperty property in element.EnumerateObject() )
					{
						data[ property.Name ] = ToJsonData( property.Value );
					}
					return data;
				}
			case JsonValueKind.Array:
				{
					aeJsonData data = new aeJsonData();
					data.SetJsonType( aeJsonData.eType.Array );
					foreach( JsonElement item in element.EnumerateArray() )
					{
						data.Add( ToJsonData( item ) );
					}
					return data;
				}
			case JsonValueKind.String:
				return new aeJsonData( element.GetString() );
			case JsonValueKind.Number:
				{
					int int_value;
					long long_value;
					// The narrowest type wins: 42 gives Int, 3000000000 (past Int32.MaxValue)
					// gives Long, and 1.5 gives Double.
					if( element.TryGetInt32( out int_value ) ) return new aeJsonData( int_value );
					if( element.TryGetInt64( out long_value ) ) return new aeJsonData( long_value );
					return new aeJsonData( element.GetDouble() );
				}
			case JsonValueKind.True:
				return new aeJsonData( true );
			case JsonValueKind.False:
				return new aeJsonData( false );
			default:
				return null;
			}
		}

		private static void Write( Utf8JsonWriter writer, aeJsonData data )
		{
			if( data == null )
			{
				writer.WriteNullValue();
				return;
			}

			switch( data.GetJsonType() )
			{
			case aeJsonData.eType.None:
				writer.WriteStartObject();
				writer.WriteEndObject();
				break;
			case aeJsonData.eType.Object:
				writer.WriteStartObject();
				foreach( DictionaryEntry entry in (IDictionary)data )
				{
					writer.WritePropertyName( (string)entry.Key );
					Write( writer, (aeJsonData)entry.Value );
				}
				writer.WriteEndObject();
				break;
			case aeJsonData.eType.Array:
				writer.WriteStartArray();
				for( int i = 0; i < data.GetCount(); i++ )
				{
					Write( writer, data[i] );
				}
				writer.WriteEndArray();
				break;
			case aeJsonData.eType.String:
				writer.WriteStringValue( data.GetString() );
				break;
			case aeJsonData.eType.Int:
			case aeJsonData.eType.Long:
				writer.WriteNumberValue( data.GetLong() );
				break;
			case aeJsonData.eType.Double:
				writer.WriteNumberValue( data.GetDouble() );
				break;
			case aeJsonData.eType.Boolean:
				writer.WriteBooleanValue( data.GetBool() );
				break;
			}
		}
	}
}
