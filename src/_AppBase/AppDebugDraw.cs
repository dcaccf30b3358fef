/*---------------------------------------------------
///////////////////////////////////////////
名称　：デバッグ用ドロー
処理概要：テキストを画面に表示
----------------------------------------------------*/
public class AppDebugDraw
{
////変数定義
    protected static System.Collections.Hashtable m_FontList;
////関数定義
//設定
    /// <summary>
    /// ペンオブジェクトを作成して指定座標に設置
    /// </summary>
    public static UnityEngine.GameObject Set( UnityEngine.Vector3 _pos, float _size, UnityEngine.Color _color ){
        // Uses a line width of 1.
        return Set( _pos, _size, _color, 1.0f );
    }
    /// <summary>
    /// ペンオブジェクトを作成して指定座標に設置
    /// </summary>
    public static UnityEngine.GameObject Set( UnityEngine.Vector3 _pos, float _size, UnityEngine.Color _color, float _thick ){
        
        UnityEngine.Vector3[]       cursor      = new UnityEngine.Vector3[4];
        UnityEngine.GameObject[]    DrawLine    = new UnityEngine.GameObject[2];
        
        // The parent object is returned to the caller and both lines are its children, so
        // destroying it removes the whole marker.
        UnityEngine.GameObject DrawObject       = new UnityEngine.GameObject();
        DrawObject.name         = "X";
        
        // Corners run clockwise from top-right. Pairing corner i with i+2 joins (s,s) to (-s,-s)
        // and (s,-s) to (-s,s), which draws an X 2*_size wide that always lies flat in the world
        // XY plane.
        cursor[0]   = new UnityEngine.Vector3(  _size,  _size,    0 ) + _pos;
        cursor[1]   = new UnityEngine.Vector3(  _size, -_size,    0 ) + _pos;
        cursor[2]   = new UnityEngine.Vector3( -_size, -_size,    0 ) + _pos;
        cursor[3]   = new UnityEngine.Vector3( -_size,  _size,    0 ) + _pos;
        
        for( int i=0; i<DrawLine.Length; i++ ){
            
            DrawLine[i]             = new UnityEngine.GameObject();
            DrawLine[i].name        = "DrawLine"+i;
            DrawLine[i].transform.parent = DrawObject.transform;
            
            UnityEngine.LineRenderer    line    = DrawLine[i].AddComponent<UnityEngine.LineRenderer>();
            // Reading line.material gives this renderer its own material instance, so each marker
            // keeps its own color.
            line.material.color         = _color;
            line.material.shader        = UnityEngine.Shader.Find( "GUI/Text Shader" );
            // Adds 30 to the material's render queue, so these lines draw after objects in the
            // shader's usual queue.
            line.material.renderQueue   += 30;
            // The points are world positions, because LineRenderer uses world space by default.
            line.SetPosition( 0, cursor[i]      );
            line.SetPosition( 1, cursor[i+2]    );
            line.SetWidth( _thick, _thick );
        }
        return DrawObject;
    }
    /// <summary>
    /// 指定座標から指定座標に線を描く
    /// </summary>
    public static UnityEngine.GameObject DrawBeam( UnityEngine.Vector3 _startpos, UnityEngine.Vector3 _stoppos, UnityEngine.Color _color, float _thick ){
        
        // An outer holder is returned rather than the line object itself; because the line points
        // are in world space, moving the holder does not move the drawn beam.
        UnityEngine.GameObject g    = new UnityEngine.GameObject();
        g.name  = "－";
        
        UnityEngine.GameObject      drawobject  = new UnityEngine.GameObject();
        drawobject.name             = "Beam";
        drawobject.transform.parent = g.transform;
        
        UnityEngine.LineRenderer    line        = drawobject.AddComponent<UnityEngine.LineRenderer>();
        line.material.color         = _color;
        line.material.shader        = UnityEngine.Shader.Find( "GUI/Text Shader" );
        line.material.renderQueue   += 30;
        
        line.SetPosition( 0, _startpos      );
        line.SetPosition( 1, _stoppos       );
        line.SetWidth( _thick, _thick );
        
        return g;
    }
    /// <summary>
    /// 指定座標にボックスを描く
    /// </summary>
    public static UnityEngine.GameObject DrawBoundsBox( UnityEngine.Bounds _bounds, UnityEngine.Color _color, float _thick ){

        UnityEngine.GameObject g    = new UnityEngine.GameObject();
        g.name                      = "◇";
        
        var cursor                  = new UnityEngine.Vector3[8];
        
        // The eight corners are center plus or minus extents on each axis; indices 0 to 3 take +x,
        // 4 to 7 take -x, and z alternates.
        cursor[0]                   = _bounds.center + new UnityEngine.Vector3(  _bounds.extents.x, -_bounds.extents.y, -_bounds.extents.z );
        cursor[1]                   = _bounds.center + new UnityEngine.Vector3(  _bounds.extents.x, -_bounds.extents.y,  _bounds.extents.z );
        cursor[2]                   = _bounds.center + new UnityEngine.Vector3(  _bounds.extents.x,  _bounds.extents.y, -_bounds.extents.z );
        cursor[3]                   = _bounds.center + new UnityEngine.Vector3(  _bounds.extents.x,  _bounds.extents.y,  _bounds.extents.z );
        cursor[4]                   = _bounds.center + new UnityEngine.Vector3( -_bounds.extents.x, -_bounds.extents.y, -_bounds.extents.z );
        cursor[5]                   = _bounds.center + new UnityEngine.Vector3( -_bounds.extents.x, -_bounds.extents.y,  _bounds.extents.z );
        cursor[6]                   = _bounds.center + new UnityEngine.Vector3( -_bounds.extents.x,  _bounds.extents.y, -_bounds.extents.z );
        cursor[7]                   = _bounds.center + new UnityEngine.Vector3( -_bounds.extents.x,  _bounds.extents.y,  _bounds.extents.z );
        
        // Every corner is joined to every corner, giving 8x8 = 64 beams. This includes zero-length
        // ones where i equals n and draws each pair in both directions, so edges, face diagonals
        // and space diagonals all appear.
        for( int i=0; i<cursor.Length; i++ ){
            for( int n=0; n<cursor.Length; n++ ){
                var t                       = DrawBeam( cursor[i], cursor[n], _color, _thick );
                // Each beam's holder goes under g, so destroying g removes all 64.
                t.transform.parent          = g.transform;
            }
        }
        return g;
    }
    /// <summary>
    /// 名前、文字列を指定してテキストを描く
    /// </summary>
    public static UnityEngine.GameObject DrawFont( string _name, string _font ){
        
        // The Hashtable indexer yields null for an unknown name, and Unity's == reports a
        // destroyed GameObject as null, so in either case a fresh text object is created under
        // that name.
        if( (FontList[_name] as UnityEngine.GameObject) == null ){
            var	fontObject			= new UnityEngine.GameObject();
            var fontDraw			= fontObject.AddComponent<UnityEngine.GUIText>();
            fontDraw.color			= UnityEngine.Color.black;
            // GUIText reads its screen place from the transform in viewport units, so x 0 and y
            // 0.5 put the text at the left edge, halfway up.
            fontObject.transform.localPosition	= new UnityEngine.Vector3( 0, 0.5f, 0 );
            FontList[_name] = fontObject;
        }
        var obj                 = FontList[_name] as UnityEngine.GameObject;
        var draw                = obj.GetComponent<UnityEngine.GUIText>();
        // Later calls with the same name reuse the cached object and replace its text.
        draw.text               = _font;
        return obj;
    }
    /// <summary>
    /// 名前、文字列を指定してテキストを描く　「\n」で改行可能
    /// </summary>
    public static UnityEngine.GameObject DrawFontPlus( string _name, string _font ){
        
        // When no live object exists under the name, the text starts as a new entry instead of
        // being appended.
        if( (FontList[_name] as UnityEngine.GameObject) == null ){
            return DrawFont( _name, _font );
        }
        var obj                 = FontList[_name] as UnityEngine.GameObject;
        var draw                = obj.GetComponent<UnityEngine.GUIText>();
        // Appends the new text as another line, so repeated calls keep growing the text until
        // DrawFont replaces it.
        draw.text               = draw.text + "\n" + _font;
        return obj;
    }

/////プロパティ定義
    public static System.Collections.Hashtable FontList{
        get{
            // The table is created on first use and never cleared here, so a name keeps its entry
            // for the life of the program.
            if(m_FontList==null){
                m_FontList = new System.Collections.Hashtable();
            }   
            return m_FontList;
        }
    }
}
