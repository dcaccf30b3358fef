/*
 * Serializable asset describing a sprite flip-book: an atlas, an ordered list of frames and a loop
 * flag. Each frame holds a sprite name and a whole-second display time. aeAnimationSpriteComponent
 * plays the frames in array order and wraps when the loop flag is set.
 */
using UnityEngine;          //■ UnityEngine を使用する
using System;               //■ System を使用する
using System.Collections;   //■ C# コレクションを使用する
using System.Collections.Generic;   //■ C#拡張コレクションを使用する

//■ NGUIのSpriteをパラパラアニメーションさせる
[Serializable]
public class aeNGUIAnimationSpriteData : ScriptableObject
{
    //--------------------------------------
    // ■アトラス
    //--------------------------------------
    public UIAtlas ATLAS;

    //--------------------------------------
    // ■ 使用するスプライト名の配列
    //--------------------------------------
    public SegmentData[] ANIMATION_DATA_LIST;


    //--------------------------------------
    // ■ スプライトを繰り返し再生するかどうか
    //--------------------------------------
    public bool LOOP;

    //--------------------------------------
    // ■ アニメーションのタイミング
    //--------------------------------------
    [Serializable]
    public class SegmentData
    {
        // スプライトの名前
        public string SPRITE_NAME;

        // 次のアニメーションに移動するまでの秒数
        public int SECOUND_COUNT;

        // ディープコピーをする
        public SegmentData DeepCopy()
        {
            // The copy gets both fields of a single frame into a new instance. It is independent
            // of the original, because the fields are an immutable string and an int.
            var copy = new SegmentData();
            copy.SPRITE_NAME = SPRITE_NAME;
            copy.SECOUND_COUNT = SECOUND_COUNT;

            return copy;
        }
    }
}
