/// <summary>
/// Runs a callback after a delay by passing a coroutine to aeCoroutine.Execution; the float
/// overload waits scaled seconds through WaitForSeconds, the int overload yields once per frame,
/// and a null callback is skipped. A literal 2 selects the frame overload, while 2f selects
/// seconds.
/// </summary>
public class AppCallbackAction
{
////関数定義
/// <summary>
/// 指定した秒後に後に処理を行う
/// </summary>
    public static void WaitAction( float time, System.Action action ){
		aeCoroutine.Execution( CallWaitAction( time, action ));
    }
/// <summary>
/// 指定したフレーム後に後に処理を行う
/// </summary>
	public static void WaitAction( int frame, System.Action action ){
		aeCoroutine.Execution( CallWaitAction( frame, action ));
    }
/// <summary>
/// 指定した秒後に後に処理を行う
/// </summary>
    private static System.Collections.IEnumerator CallWaitAction( float time, System.Action action ){
		yield return new UnityEngine.WaitForSeconds(time);
		
		if( action != null ){
			action();
		}
    }
/// <summary>
/// 指定したフレーム後に後に処理を行う
/// </summary>
	private static System.Collections.IEnumerator CallWaitAction( int frame, System.Action action ){
        // A frame count of zero or less skips the loop, so the callback runs as soon as the
        // coroutine first steps.
        int nFrame = 0;
		while( nFrame < frame ){
			yield return null;
			++nFrame;
		}
		if( action != null ){
			action();
		}
    }
}
