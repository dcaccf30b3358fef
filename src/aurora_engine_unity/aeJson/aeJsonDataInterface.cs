/*
 * Contract for a JSON value node that also acts as a list and an ordered dictionary. It provides
 * type checks, typed getters and setters, a type tag, checks for whether a property exists by name
 * or by index, and serialization to text.
 */
using System.Collections;
using System.Collections.Specialized;

namespace aeJson
{
	public interface aeJsonDataInterface : ICollection, IList, IDictionary, IEnumerable, IOrderedDictionary
	{
		bool IsArray();
		bool IsBool();
		bool IsDouble();
		bool IsInt();
		bool IsLong();
		bool IsObject();
		bool IsString();
	
		bool GetBool();
		double GetDouble();
		int GetInt();
		aeJsonData.eType GetJsonType();
		long GetLong();
		string GetString();

		bool IsExistProperty(string property);
		
		bool IsExistProperty(int property);
	
		void SetBool(bool val);
		void SetDouble(double val);
		void SetInt(int val);
		void SetJsonType(aeJsonData.eType type);
		void SetLong(long val);
		void SetString(string val);
	
		string Serialize();
	}
}
