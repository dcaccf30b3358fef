/*---------------------------------------------------
///////////////////////////////////////////
名称　：配列関係
var 変数名 = AppArray.function(the_array, the_array2[,number]);
・T FindObjectByName<T>(array, name) where T:UnityEngine.Object;
・int GetLastIndex<T>( array ) where T:class;
・int GetNullSpace<T>( array ) where T:class;
・int GetOverlapIndex<T>( array, element );
・int GetLastIndexStruct<T>( array ) where T:struct;
・int GetNullSpaceStruct<T>( array ) where T:struct;

・bool CheckOverlap<T>( array, element );

・T[] InsertLast<T>( array, element ) where T:class;
・T[] InsertLast<T>( array, T[] element ) where T:class;
・T[] InsertLast<T>( array, T element, bool check ) where T:class;
・T[] Sort<T>( array ) where T:class;
・T[] RemoveAt<T>( array, index ) where T:class;

・T[] InsertLastStruct<T>( array, element ) where T:struct;
・T[] InsertLastStruct<T>( array, T element, bool check ) where T:struct;

・T[] SortStruct<T>( array ) where T:struct;
・T[] RemoveAtStruct<T>( array, index ) where T:struct;
・T[] Clear<T>(array);
・T[] ReSize<T>( array, index );
----------------------------------------------------*/
public class AppArray
{
//////関数定義
    /// <summary>
    /// 配列要素を名前検索.
    /// </summary>
    public static T FindObjectByName<T>(T[] array, string name) where T:UnityEngine.Object
    {
        // Returns the first element whose name matches; null when none does.
        for(int i=0; i<array.Length; i++)
            if(array[i].name==name) return array[i];
        
        return null;
    }
    /// <summary>
    /// 配列要素の詰めを行う.
    /// </summary>
    /// <param name="array">Array. [入]配列／[出]最初の空きに要素を入れた配列</param>
    public static T[] InsertLast<T>( T[] array, T element ) where T:class
    {
        // Fills only the first null slot and edits the array in place. When no slot is null, the
        // element is dropped silently and the same array is returned.
        for( int i=0; i<array.Length; i++ ){
            if( array[i]==null ){
                array[i] = element;	break;
            }
        }
        return array;
    }
    public static T[] InsertLast<T>( T[] array, T element, bool check ) where T:class
    {
        // With check set, an element already present (by Equals) is not added a second time.
        if( check==true && CheckOverlap(array,element)==true ){
            return array;
        }
        array = InsertLast( array, element );
        return array;
    }
    public static T[] InsertLast<T>( T[] array, T[] element ) where T:class
    {
        // Once the target has no null slot left, the remaining elements are dropped.
        for( int i=0; i<element.Length; i++ ){
            array = InsertLast( array, element[i] );
        }
        return array;
    }
    /// <summary>
    /// 配列要素の検索を行う.
    /// </summary>
    public static int GetLastIndex<T>( T[] array ) where T:class
    {
        // Starts at 0, so an all-null array and one with only index 0 filled both return 0.
        // GetNullSpace tells them apart.
        int num = 0;
        for( int i=0; i<array.Length; i++ ){
            if( array[i]!=null ){
                num = i;
            }
        }
        return num;
    }
    /// <summary>
    /// 配列要素の詰め替えを行う.
    /// </summary>
    public static T[] Sort<T>( T[] array ) where T:class
    {
        // The result has the same length as the input, with the non-null elements packed to the
        // front in their original order. For example, [a,null,b] becomes [a,b,null].
        var temp_array = new T[array.Length];
        for( int i=0; i<array.Length; i++ ){
            if( array[i]!=null ){
                temp_array = InsertLast( temp_array, array[i] );
            }
        }
        return temp_array;
    }
    /// <summary>
    /// 配列要素の空き領域の検索を行う.
    /// </summary>
    public static int GetNullSpace<T>( T[] array ) where T:class
    {
        int num = 0;
        for( int i=0; i<array.Length; i++ ){
            if( array[i]==null ){
                num++;
            }
        }
        return num;
    }
    /// <summary>
    /// 配列要素の指定した配列添え字の削除を行う.
    /// </summary>
    public static T[] RemoveAt<T>( T[] array, int index ) where T:class
    {
        // An index at or past the end returns the input unchanged rather than a shorter copy.
        if( index >= array.Length ) return array;
        
        // The copy is one shorter. InsertLast packs the kept elements forward, so null entries in
        // the input do not survive as gaps.
        T[] temp_array = new T[array.Length-1];
        for( int i=0; i<array.Length; i++ ){
            if( i!=index ) temp_array = InsertLast<T>( temp_array, array[i] );
        }
        return temp_array;
    }
    /// <summary>
    /// 配列要素の詰めを行う.
    /// </summary>
    public static T[] InsertLastStruct<T>( T[] array, T element ) where T:struct
    {
        for( int i=0; i<array.Length; i++ ){
            // For structs, default(T) marks an empty slot. A real value equal to the default, such
            // as 0 in an int array, counts as free and is overwritten.
            if( array[i].Equals(default(T)) ){
                array[i] = element;	break;
            }
        }
        return array;
    }
    public static T[] InsertLastStruct<T>( T[] array, T element, bool check ) where T:struct
    {
        if( check==true && CheckOverlap(array,element)==true ){
            return array;
        }
        array = InsertLastStruct( array, element );
        return array;
    }
    /// <summary>
    /// 配列要素の検索を行う.
    /// </summary>
    public static int GetLastIndexStruct<T>( T[] array ) where T:struct
    {
        int num = 0;
        for( int i=0; i<array.Length; i++ ){
            if( array[i].Equals(default(T))==false ){
                num = i;
            }
        }
        return num;
    }
    /// <summary>
    /// 配列要素の詰め替えを行う.
    /// </summary>
    public static T[] SortStruct<T>( T[] array ) where T:struct
    {
        var temp_array = new T[array.Length];
        for( int i=0; i<array.Length; i++ ){
            // Elements equal to default(T) are dropped by the packing, just as null is in Sort.
            if( array[i].Equals(default(T))==false ){
                temp_array = InsertLastStruct( temp_array, array[i] );
            }
        }
        return temp_array;
    }
    /// <summary>
    /// 配列要素の空き領域の検索を行う.
    /// </summary>
    public static int GetNullSpaceStruct<T>( T[] array ) where T:struct
    {
        int num = 0;
        for( int i=0; i<array.Length; i++ ){
            if( array[i].Equals(default(T)) ){
                num++;
            }
        }
        return num;
    }
    /// <summary>
    /// 配列要素の指定した配列添え字の削除を行う.
    /// </summary>
    public static T[] RemoveAtStruct<T>( T[] array, int index ) where T:struct
    {
        if( index >= array.Length ) return array;
        
        T[] temp_array = new T[array.Length-1];
        for( int i=0; i<array.Length; i++ ){
            if( i!=index ) temp_array = InsertLastStruct<T>( temp_array, array[i] );
        }
        return temp_array;
    }
    /// <summary>
    /// 配列要素のチェックを行う.
    /// </summary>
    public static bool CheckOverlap<T>( T[] array, T element )
    {
        for( int i=0; i<array.Length; i++ ){
            // The null test never fires for value types. For references it keeps Equals from being
            // called on an empty slot.
            if( array[i]!=null && array[i].Equals(element)==true ){
                return true;
            }
        }
        return false;
    }
    public static int GetOverlapIndex<T>( T[] array, T element )
    {
        for( int i=0; i<array.Length; i++ ){
            if( array[i]!=null && array[i].Equals(element)==true ){
                return i;
            }
        }
        // -1 means no element Equals the given one.
        return -1;
    }
    /// <summary>
    /// 配列要素の初期化を行う.
    /// </summary>
    public static T[] Clear<T>( T[] array )
    {
        // Resets in place and returns the same array.
        for( int i=0; i<array.Length; i++ ){
            array[i] = default(T);
        }
        
        return array;
    }
    /// <summary>
    /// 配列要素の拡張.
    /// </summary>
    public static T[] ReSize<T>( T[] array, int index )
    {
        // index is a change in size, not a position. Length 5 with 3 gives 8; with -2 it gives 3,
        // keeping the first three elements. A result length of 0 or less returns null.
        if( (array.Length+index)<=0 ) return null;
        
        T[] temp_array = new T[ array.Length+index ];
        
        if( index>=0 ){
            for( int i=0; i<array.Length; i++ ){
            temp_array[i] = array[i];
            }
        } else if( index<0 ){
            for( int i=0; i<temp_array.Length; i++ ){
                temp_array[i] = array[i];
            }
        }
        return temp_array;
    }
}
