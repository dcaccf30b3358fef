/*
 * Holds one JSON value as a tagged union, where m_type selects which backing field is meaningful.
 * Each typed Set method calls Clear first, so data from a previous type never lingers. A None
 * value becomes an array or an object on first array or property write, while any other type
 * throws. Objects keep an insertion-ordered key list beside the dictionary, used by the int
 * indexer, the enumerators and IOrderedDictionary. Casts and Get methods convert between scalar
 * types, parsing strings with the invariant culture, and the collection interfaces let the value
 * act as a list or a dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;

namespace aeJson
{
	/// <summary>
	/// JSONの値(オブジェクト、配列、文字列、数値、真偽値).
	/// 数値は int に収まれば Int、収まらなければ Long、小数は Double で持つ.
	/// </summary>
	public class aeJsonData : aeJsonDataInterface
	{
		/// <summary>
		/// 値の種類.
		/// </summary>
		public enum eType
		{
			/// <summary>
			/// This is the default for new instances and the only type the array and object helpers
			/// may promote.
			/// </summary>
			None,
			Object,
			Array,
			String,
			Int,
			Long,
			Double,
			Boolean,
		}

		private eType								m_type;				///< 値の種類
		private List<aeJsonData>					m_array;			///< 配列の要素
		private Dictionary<string, aeJsonData>		m_object;			///< オブジェクトのプロパティ
		/// <summary>
		/// Always holds exactly the keys of m_object in insertion order, and each mutating member
		/// here updates both.
		/// </summary>
		private List<string>						m_object_keys;		///< プロパティの並び順
		private string								m_string;
		/// <summary>
		/// Int and Long share this field, and only m_type tells them apart.
		/// </summary>
		private long								m_long;				///< Int と Long の値
		private double								m_double;
		private bool								m_bool;

		#region constructor
		public aeJsonData()
		{
			m_type = eType.None;
		}
		public aeJsonData( int val )
		{
			SetInt( val );
		}
		public aeJsonData( long val )
		{
			SetLong( val );
		}
		public aeJsonData( string val )
		{
			SetString( val );
		}
		public aeJsonData( bool val )
		{
			SetBool( val );
		}
		public aeJsonData( double val )
		{
			SetDouble( val );
		}
		#endregion

		#region conversion
		public static implicit operator aeJsonData( int val )
		{
			return new aeJsonData( val );
		}
		public static implicit operator aeJsonData( long val )
		{
			return new aeJsonData( val );
		}
		public static implicit operator aeJsonData( string val )
		{
			return new aeJsonData( val );
		}
		public static implicit operator aeJsonData( bool val )
		{
			return new aeJsonData( val );
		}
		public static implicit operator aeJsonData( double val )
		{
			return new aeJsonData( val );
		}

		public static explicit operator int( aeJsonData data )
		{
			// Null throws InvalidCastException. A String "12.9" parses to 12.9 and truncates to
			// 12.
			return (int)GetNotNull( data, "int" ).ToLong();
		}
		public static explicit operator long( aeJsonData data )
		{
			return GetNotNull( data, "long" ).ToLong();
		}
		public static explicit operator double( aeJsonData data )
		{
			return GetNotNull( data, "double" ).ToDouble();
		}
		public static explicit operator bool( aeJsonData data )
		{
			return GetNotNull( data, "bool" ).ToBool();
		}
		public static explicit operator string( aeJsonData data )
		{
			// Unlike the other casts, null passes through as null instead of throwing.
			if( data == null ) return null;
			return data.ToScalarString();
		}
		#endregion

		#region indexer
		/// <summary>
		/// プロパティの取得と設定. 無いプロパティは null を返す.
		/// </summary>
		public aeJsonData this[ string property ]
		{
			get
			{
				// Any non-object value, None included, reads as null. Only the setter promotes
				// None to an object.
				if( m_type != eType.Object ) return null;
				aeJsonData data;
				return m_object.TryGetValue( property, out data ) ? data : null;
			}
			set
			{
				EnsureObject();
				// Only new keys are appended, so overwriting a key keeps its place in the order.
				if( ! m_object.ContainsKey( property ) ) m_object_keys.Add( property );
				m_object[ property ] = value;
			}
		}

		/// <summary>
		/// 配列の要素(オブジェクトの場合は並び順でのプロパティ)の取得と設定.
		/// </summary>
		public aeJsonData this[ int index ]
		{
			get
			{
				// For objects, the index selects by insertion order. After setting "a" then "b",
				// [1] returns the value of "b".
				if( m_type == eType.Object ) return m_object[ m_object_keys[ index ] ];
				// Reading turns a None value into an empty array, so the index then throws out of
				// range. Scalar types throw InvalidOperationException.
				EnsureArray();
				return m_array[ index ];
			}
			set
			{
				if( m_type == eType.Object )
				{
					// This only replaces the value of the key at that position and never adds
					// keys.
					m_object[ m_object_keys[ index ] ] = value;
					return;
				}
				EnsureArray();
				m_array[ index ] = value;
			}
		}
		#endregion

		#region public
		/// <summary>
		/// 要素数(配列・オブジェクト以外は0).
		/// </summary>
		public int GetCount()
		{
			switch( m_type )
			{
			case eType.Array:	return m_array.Count;
			case eType.Object:	return m_object.Count;
			default:			return 0;
			}
		}

		public bool IsExistProperty( string property )
		{
			return m_type == eType.Object && m_object.ContainsKey( property );
		}
		public bool IsExistProperty( int property )
		{
			// For scalars GetCount is 0, so every index reports false.
			return property >= 0 && property < GetCount();
		}

		public eType GetJsonType()
		{
			return m_type;
		}

		/// <summary>
		/// 種類を設定する. 配列・オブジェクトにすると空の入れ物になる.
		/// </summary>
		public void SetJsonType( eType type )
		{
			// Setting the current type again keeps the existing array or object contents, while
			// any real change discards them through Clear.
			if( m_type == type ) return;

			Clear();
			m_type = type;
			switch( type )
			{
			case eType.Array:
				m_array = new List<aeJsonData>();
				break;
			case eType.Object:
				m_object = new Dictionary<string, aeJsonData>();
				m_object_keys = new List<string>();
				break;
			case eType.String:
				m_string = string.Empty;
				break;
			}
		}

		/// <summary>
		/// 配列に要素を追加する.
		/// </summary>
		public int Add( object val )
		{
			EnsureArray();
			m_array.Add( ToJsonData( val ) );
			// Returns the new element's index, for example 0 after the first Add to an empty
			// array.
			return m_array.Count - 1;
		}

		public bool IsArray()	{ return m_type == eType.Array; }
		public bool IsBool()	{ return m_type == eType.Boolean; }
		public bool IsDouble()	{ return m_type == eType.Double; }
		public bool IsInt()		{ return m_type == eType.Int; }
		public bool IsLong()	{ return m_type == eType.Long; }
		public bool IsObject()	{ return m_type == eType.Object; }
		public bool IsString()	{ return m_type == eType.String; }

		public bool GetBool()		{ return ToBool(); }
		public double GetDouble()	{ return ToDouble(); }
		public int GetInt()			{ return (int)ToLong(); }
		public long GetLong()		{ return ToLong(); }
		public string GetString()	{ return ToScalarString(); }

		public void SetBool( bool val )
		{
			Clear();
			m_type = eType.Boolean;
			m_bool = val;
		}
		public void SetDouble( double val )
		{
			Clear();
			m_type = eType.Double;
			m_double = val;
		}
		public void SetInt( int val )
		{
			Clear();
			m_type = eType.Int;
			// Int is stored widened in m_long, so GetLong reads it directly.
			m_long = val;
		}
		public void SetLong( long val )
		{
			Clear();
			m_type = eType.Long;
			m_long = val;
		}
		public void SetString( string val )
		{
			Clear();
			m_type = eType.String;
			m_string = val;
		}

		/// <summary>
		/// JSON文字列にする.
		/// </summary>
		public string Serialize()
		{
			return aeJsonMapper.Serialize( this );
		}

		/// <summary>
		/// 文字列・数値・真偽値はその値を、配列・オブジェクトはJSON文字列を返す.
		/// </summary>
		public override string ToString()
		{
			switch( m_type )
			{
			case eType.None:
			case eType.Array:
			case eType.Object:
				return Serialize();
			default:
				return ToScalarString();
			}
		}

		#endregion

		#region private
		private static aeJsonData GetNotNull( aeJsonData data, string type_name )
		{
			if( data == null ) throw new InvalidCastException( "aeJsonData: null を " + type_name + " にできません" );
			return data;
		}

		private long ToLong()
		{
			switch( m_type )
			{
			case eType.Int:
			case eType.Long:	return m_long;
			// The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
			case eType.Double:	return (long)m_double;
			case eType.Boolean:	return m_bool ? 1 : 0;
			// The string is parsed as a double first, so "7.5" or "1e3" are accepted. Text that is
			// not a number throws FormatException.
			case eType.String:	return (long)double.Parse( m_string, CultureInfo.InvariantCulture );
			default:			throw new InvalidCastException( "aeJsonData: " + m_type + " は数値ではありません" );
			}
		}

		private double ToDouble()
		{
			switch( m_type )
			{
			case eType.Int:
			// Boolean is not converted here, unlike in ToLong and ToBool.
			case eType.Long:	return m_long;
			case eType.Double:	return m_double;
			case eType.String:	return double.Parse( m_string, CultureInfo.InvariantCulture );
			default:			throw new InvalidCastException( "aeJsonData: " + m_type + " は数値ではありません" );
			}
		}

		private bool ToBool()
		{
			switch( m_type )
			{
			case eType.Boolean:	return m_bool;
			case eType.Int:
			case eType.Long:	return m_long != 0;
			// Only "1" and "true" in any letter case count as true, so "0", "yes" or any other
			// text is false.
			case eType.String:	return m_string == "1" || string.Equals( m_string, "true", StringComparison.OrdinalIgnoreCase );
			default:			throw new InvalidCastException( "aeJsonData: " + m_type + " は真偽値ではありません" );
			}
		}

		private string ToScalarString()
		{
			switch( m_type )
			{
			case eType.String:	return m_string;
			case eType.Int:
			case eType.Long:	return m_long.ToString( CultureInfo.InvariantCulture );
			// Uses the "R" round-trip format so that the text parses back to the same double.
			case eType.Double:	return m_double.ToString( "R", CultureInfo.InvariantCulture );
			case eType.Boolean:	return m_bool ? "true" : "false";
			// None, Array and Object fall back to JSON text from aeJsonMapper.
			default:			return Serialize();
			}
		}

		private void Clear()
		{
			// m_type is left alone here, and every caller assigns the new type right after.
			m_array = null;
			m_object = null;
			m_object_keys = null;
			m_string = null;
			m_long = 0;
			m_double = 0;
			m_bool = false;
		}

		private void EnsureArray()
		{
			if( m_type == eType.Array ) return;
			// Only None may be promoted, which is how a fresh aeJsonData() becomes an array on
			// first use.
			if( m_type != eType.None ) throw new InvalidOperationException( "aeJsonData: " + m_type + " は配列ではありません" );
			SetJsonType( eType.Array );
		}

		private void EnsureObject()
		{
			if( m_type == eType.Object ) return;
			if( m_type != eType.None ) throw new InvalidOperationException( "aeJsonData: " + m_type + " はオブジェクトではありません" );
			SetJsonType( eType.Object );
		}

		/// <summary>
		/// 同じ値か(配列・オブジェクトは同じインスタンスか).
		/// </summary>
		private static bool IsSameValue( aeJsonData a, aeJsonData b )
		{
			if( ReferenceEquals( a, b ) ) return true;
			// Scalars compare by tag and value. String "a" equals String "a", but Int 1 and Long 1
			// differ because their types do.
			if( a == null || b == null || a.m_type != b.m_type ) return false;
			switch( a.m_type )
			{
			case eType.String:	return a.m_string == b.m_string;
			case eType.Int:
			case eType.Long:	return a.m_long == b.m_long;
			case eType.Double:	return a.m_double == b.m_double;
			case eType.Boolean:	return a.m_bool == b.m_bool;
			default:			return false;
			}
		}

		/// <summary>
		/// 値を aeJsonData に包む.
		/// </summary>
		private static aeJsonData ToJsonData( object val )
		{
			// Null stays a null element rather than being wrapped.
			if( val == null ) return null;
			if( val is aeJsonData ) return (aeJsonData)val;
			if( val is string ) return new aeJsonData( (string)val );
			if( val is bool ) return new aeJsonData( (bool)val );
			// Small integer types become Int, while long and uint become Long because uint can
			// exceed int. ulong and the floating types become Double, and enums store their
			// numeric value as Long. Anything else, such as the char 'x', becomes its
			// invariant-culture text.
			if( val is int || val is short || val is byte || val is sbyte || val is ushort ) return new aeJsonData( Convert.ToInt32( val ) );
			if( val is long || val is uint ) return new aeJsonData( Convert.ToInt64( val ) );
			if( val is float || val is double || val is decimal || val is ulong ) return new aeJsonData( Convert.ToDouble( val ) );
			if( val is Enum ) return new aeJsonData( Convert.ToInt64( val ) );
			return new aeJsonData( Convert.ToString( val, CultureInfo.InvariantCulture ) );
		}
		#endregion

		#region ICollection / IList / IDictionary / IOrderedDictionary
		int ICollection.Count
		{
			get { return GetCount(); }
		}
		bool ICollection.IsSynchronized
		{
			get { return false; }
		}
		object ICollection.SyncRoot
		{
			get { return this; }
		}
		void ICollection.CopyTo( Array array, int index )
		{
			// Objects copy DictionaryEntry values in key order, starting at index.
			if( m_type == eType.Object )
			{
				for( int i = 0; i < m_object_keys.Count; i++ )
				{
					array.SetValue( new DictionaryEntry( m_object_keys[i], m_object[ m_object_keys[i] ] ), index + i );
				}
				return;
			}
			EnsureArray();
			( (ICollection)m_array ).CopyTo( array, index );
		}

		bool IList.IsFixedSize
		{
			get { return false; }
		}
		bool IList.IsReadOnly
		{
			get { return false; }
		}
		object IList.this[ int index ]
		{
			get { return this[ index ]; }
			// Values are wrapped, so a raw 5 is stored as Int.
			set { this[ index ] = ToJsonData( value ); }
		}
		int IList.Add( object val )
		{
			return Add( val );
		}
		void IList.Clear()
		{
			if( m_type == eType.Object )
			{
				m_object.Clear();
				m_object_keys.Clear();
				return;
			}
			EnsureArray();
			m_array.Clear();
		}
		bool IList.Contains( object val )
		{
			return ( (IList)this ).IndexOf( val ) >= 0;
		}
		int IList.IndexOf( object val )
		{
			// Objects cannot be searched, because EnsureArray throws for them. The target is
			// wrapped first, so a raw 5 matches an Int 5 element but not a Long 5 or a Double 5.0.
			EnsureArray();
			aeJsonData target = ToJsonData( val );
			return m_array.FindIndex( item => IsSameValue( item, target ) );
		}
		void IList.Insert( int index, object val )
		{
			EnsureArray();
			m_array.Insert( index, ToJsonData( val ) );
		}
		void IList.Remove( object val )
		{
			int index = ( (IList)this ).IndexOf( val );
			// Only the first matching element is removed.
			if( index >= 0 ) m_array.RemoveAt( index );
		}
		void IList.RemoveAt( int index )
		{
			if( m_type == eType.Object )
			{
				m_object.Remove( m_object_keys[ index ] );
				m_object_keys.RemoveAt( index );
				return;
			}
			EnsureArray();
			m_array.RemoveAt( index );
		}

		bool IDictionary.IsFixedSize
		{
			get { return false; }
		}
		bool IDictionary.IsReadOnly
		{
			get { return false; }
		}
		ICollection IDictionary.Keys
		{
			get
			{
				EnsureObject();
				// Keys and Values return new arrays in insertion order, so later edits don't show
				// in them.
				return m_object_keys.ToArray();
			}
		}
		ICollection IDictionary.Values
		{
			get
			{
				EnsureObject();
				return m_object_keys.ConvertAll( key => m_object[ key ] ).ToArray();
			}
		}
		object IDictionary.this[ object key ]
		{
			// A non-string key throws InvalidCastException at the (string) cast in both accessors.
			get { return this[ (string)key ]; }
			set { this[ (string)key ] = ToJsonData( value ); }
		}
		void IDictionary.Add( object key, object val )
		{
			EnsureObject();
			// A duplicate key throws from Dictionary.Add before the key list changes, whereas the
			// indexer overwrites.
			m_object.Add( (string)key, ToJsonData( val ) );
			m_object_keys.Add( (string)key );
		}
		void IDictionary.Clear()
		{
			EnsureObject();
			m_object.Clear();
			m_object_keys.Clear();
		}
		bool IDictionary.Contains( object key )
		{
			return IsExistProperty( (string)key );
		}
		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			return ( (IOrderedDictionary)this ).GetEnumerator();
		}
		void IDictionary.Remove( object key )
		{
			EnsureObject();
			// The order list is only touched when the key was present.
			if( m_object.Remove( (string)key ) ) m_object_keys.Remove( (string)key );
		}

		object IOrderedDictionary.this[ int index ]
		{
			get { return this[ index ]; }
			set { this[ index ] = ToJsonData( value ); }
		}
		IDictionaryEnumerator IOrderedDictionary.GetEnumerator()
		{
			EnsureObject();
			// Enumerates a snapshot of the entries, so edits made during enumeration don't affect
			// it.
			return new EntryEnumerator( m_object_keys.ConvertAll( key => new DictionaryEntry( key, m_object[ key ] ) ) );
		}
		void IOrderedDictionary.Insert( int index, object key, object val )
		{
			EnsureObject();
			// A new key is appended by the indexer first and then moved. The key is removed and
			// reinserted at index, so keys [a, b, c] with Insert(0, "c", x) become [c, a, b].
			this[ (string)key ] = ToJsonData( val );
			m_object_keys.Remove( (string)key );
			m_object_keys.Insert( index, (string)key );
		}
		void IOrderedDictionary.RemoveAt( int index )
		{
			EnsureObject();
			m_object.Remove( m_object_keys[ index ] );
			m_object_keys.RemoveAt( index );
		}

		/// <summary>
		/// 配列は要素を、オブジェクトは DictionaryEntry を順に返す.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			// Objects yield DictionaryEntry items and arrays yield aeJsonData elements. None
			// becomes an empty array, and scalars throw.
			if( m_type == eType.Object ) return ( (IOrderedDictionary)this ).GetEnumerator();
			EnsureArray();
			return m_array.GetEnumerator();
		}

		private class EntryEnumerator : IDictionaryEnumerator
		{
			private List<DictionaryEntry> m_entries;
			/// <summary>
			/// Starts before the first entry, so reading Entry before MoveNext throws from the list
			/// indexer.
			/// </summary>
			private int m_index = -1;

			public EntryEnumerator( List<DictionaryEntry> entries )
			{
				m_entries = entries;
			}
			public DictionaryEntry Entry	{ get { return m_entries[ m_index ]; } }
			public object Key				{ get { return Entry.Key; } }
			public object Value				{ get { return Entry.Value; } }
			public object Current			{ get { return Entry; } }
			public bool MoveNext()			{ return ++m_index < m_entries.Count; }
			public void Reset()				{ m_index = -1; }
		}
		#endregion
	}
}
