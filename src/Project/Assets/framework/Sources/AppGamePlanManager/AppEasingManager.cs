/*
 * Static easing curves that map a time value from 0 to 1 onto a progress value from 0 to 1.
 * Raising level sharpens the curve. GetValue picks a curve by move type, and None or any unknown
 * type returns the time unchanged.
 */
using UnityEngine;

//イージングマネージャー
public class AppEasing : aeBase
{
    //イージングタイプ
    public enum eMoveType
    {
        In = 0,
        Out = 1,
        Inout = 2,
        None = 3,  //移動なし
    }

    #region このクラスの関数
    public static float GetValue( eMoveType type, float time, int level = 1 )
    {
        //移動タイプごとに振り分ける
        switch( type ) 
		{
		    case eMoveType.In:
			    return GetIn( time, level );

		    case eMoveType.Out:
			    return GetOut( time, level );

		    case eMoveType.Inout:
			    return GetInOut( time, level );			
			
		    case eMoveType.None:
			    return time;

			default:
				return time;
        }   
    }

	public static float GetIn( float time, int level )
	{
		//レベル分２乗する
		for( int i=0; i<level; i++ ) {
			// Squaring repeatedly doubles the exponent. Level 1 gives t², level 2 gives t⁴, and
			// level 0 gives t.
			time *= time;
		}
		
		float ret_value = time;

		return ret_value;
	}
	
    public static float GetOut( float time, int level )
    {
		//ひっくり返す -1 > x>= 0
		time--;
		//レベル分２乗する
		for( int i=0; i<level; i++ ) {
			time *= time;
		}
		if( time > 0 ) {
			// The result is 1 - (1 - t)^(2^level). For t = 0.5 at level 1, -0.5 squares to 0.25,
			// is negated to -0.25, and becomes 0.75.
			time *= -1;
		}
		
		float ret_value = time + 1.0f;
		
		return ret_value;
    }

    public static float GetInOut( float time, int level )
    {
		float value = 0.0f;
		
        //前半分
		if( time < 0.5 ) {
			time *= 2.0f;
			value = 0.5f * GetIn( time, level );

        //後半分
		} else {
			time *= 2.0f;
			// Remaps the second half to 0 to 1. At level 1, t = 0.75 gives 0.5 × Out(0.5) + 0.5 =
			// 0.875.
			time--;
			value = ( 0.5f * GetOut( time, level ) ) + 0.5f;
		}
		
		return value;
    }

    public static float GetCubicOutIn( float time, int level )
    {
		float value = 0.0f;
		
        //前半分
		if( time < 0.5 ) {
			time *= 2.0f;
			
			value = 0.5f * GetOut( time, level );

        //後半分
		} else {
			time -= 0.5f;
			time *= 2.0f;
			value = ( 0.5f * GetIn( time, level ) ) + 0.5f;
		}
		
		return value;
    }
   
    #endregion
}
