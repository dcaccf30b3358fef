/*
 * Splits one line of display text into an ordered list of Hashtables, each either a plain text run
 * or a formatting event such as bold, color, wait or silent. Analyze alternates between the text
 * before each '<' and the tag that follows it. Text after the last tag becomes a final entry
 * ending in a newline. Every text run passes through AddNormaltext, which substitutes the player's
 * family and first name placeholders and appends the result to a running plain-text copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace nortaRel
{
	/// <summary>
	/// App adv text analyzer.
	/// </summary>
	public class AppAdvTextAnalyzer : aeBase
	{
		//type
		public enum eTextType
		{
			NormalText = 0,
			BoldStart,
			BoldEnd,
			ColorStart,
			ColorEnd,
			Wait,
			TextStart,
			TextEnd,
			SilentStart,
			SilentEnd,
		}

		//end type

		private const string BOLD_START = @"b";
		private const string BOLD_END = @"/b";
		private const string COLOR_START = @"color";
		private const string COLOR_END = @"/color";
		private const string FAMILY_NAME = @"familyname";
		private const string FIRST_NAME = @"firstname";
		private const string WAIT = @"wait";
		private const string TEXT_START = @"text";
		private const string TEXT_END = @"</text>";
		private const string SILENT_START = @"silent";
		private const string SILENT_END = @"/silent";

		public const string KEY_TYPE = @"type";
		public const string KEY_COLOR_R = @"color_r";
		public const string KEY_COLOR_G = @"color_g";
		public const string KEY_COLOR_B = @"color_b";
		public const string KEY_WAIT = @"wait";
		public const string KEY_TEXT = @"text";

		private const string REPLACE_FAMILY_NAME = @"<familyname>";
		private const string REPLACE_FIRST_NAME = @"<firstname>";

		/// <summary>
		/// Grows across every Analyze call on this instance; nothing here resets it.
		/// </summary>
		private string m_simple_text = string.Empty;

		public AppAdvTextAnalyzer()
		{
		}
	
		public List<Hashtable> Analyze(string text)
		{
			int debug_counter = 10;
			int index = 0;
			List<Hashtable> data_list = new List<Hashtable>();
			while (true)
			{
				debug_counter--;
				Hashtable data = new Hashtable();
				// For example, "Hi<b>there" yields the text "Hi", then BoldStart, then the text
				// "there" plus a newline. The run before a tag is added even when it is empty.
				int bracket_index = text.IndexOf('<', index);
				if( bracket_index == -1 )
				{
					AddNormaltext( data, text.Substring( index ) + "\n" );
					data_list.Add( data );
					break;
				}
				Hashtable normal_text_data = new Hashtable();
				bracket_index++;
				// bracket_index now points just past '<', so the length bracket_index - (index +
				// 1) stops at the '<'; for "Hi<b>" that is 3 - 1 = 2 characters.
				AddNormaltext( normal_text_data, text.Substring( index, bracket_index - ( index + 1 ) ) );
				data_list.Add( normal_text_data );

				int end_bracket_index = text.IndexOf('>', index);

				if (end_bracket_index == -1)
				{
					aeDebug.Error("タグが閉じられていません。");
					return null;
				}
				string tag_str = text.Substring(bracket_index, end_bracket_index - bracket_index);
				// The tag name is the part before '=' and its value the part after. For example,
				// "color=255,0,0" gives R, G and B strings "255", "0" and "0".
				string[] tag_data = tag_str.Split(new[] { '=' });

				string tag = tag_data[0];
				switch (tag)
				{
					case BOLD_START:
						data.Add(KEY_TYPE, eTextType.BoldStart);
						break;
					case BOLD_END:
						data.Add(KEY_TYPE, eTextType.BoldEnd);
						break;
					case COLOR_START:
						data.Add(KEY_TYPE, eTextType.ColorStart);
						// With no value, or with other than three components, only the ColorStart
						// type is stored.
						if (tag_data.Length < 2)
						{
							break;
						}
						string color = tag_data[1];
						string[] color_data = color.Split(new[] { ',' });
						if (color_data.Length != 3)
						{
							aeDebug.Log("Error color count != 3");
							break;
						}
						data.Add(KEY_COLOR_R, color_data[0]);
						data.Add(KEY_COLOR_G, color_data[1]);
						data.Add(KEY_COLOR_B, color_data[2]);
						break;
					case COLOR_END:
						data.Add(KEY_TYPE, eTextType.ColorEnd);
						break;
					case FAMILY_NAME:
						AddNormaltext(data, GetFamilyName());
						break;
					case FIRST_NAME:
						AddNormaltext(data, GetFirstName());
						break;
					case WAIT:
						// A wait tag with no value leaves the entry empty, yet it is still
						// appended.
						if (tag_data.Length < 2)
						{
							break;
						}
						string wait_time = tag_data[1];
						aeDebug.Log("wait:" + wait_time);
						data.Add(KEY_WAIT, wait_time);
						data.Add(KEY_TYPE, eTextType.Wait);
						break;
					case TEXT_START:
						int text_end_index = text.IndexOf(TEXT_END, index);
						if (text_end_index == -1)
						{
							aeDebug.Error("TEXT_ENDが存在しません");
							break;
						}
						// Everything up to </text> is copied as one text run with no tag parsing.
						// The end index is then moved onto the closing '>', so parsing resumes
						// after it.
						AddNormaltext(data, text.Substring(end_bracket_index + 1, text_end_index - (end_bracket_index + 1)));
						end_bracket_index = text_end_index + TEXT_END.Length - 1;
						break;
					case SILENT_START:
						aeDebug.Log("SILENT_START");
						data.Add(KEY_TYPE, eTextType.SilentStart);
						break;
					case SILENT_END:
						aeDebug.Log("SILENT_END");
						data.Add(KEY_TYPE, eTextType.SilentEnd);
						break;
					default:
						// An unknown tag or an unclosed '<' abandons the whole line with null, not
						// a partial list.
						aeDebug.Error("処理できないタグです : " + tag);
						return null;
				}

				index = end_bracket_index + 1;
				data_list.Add(data);
			}
	
			return data_list;
		}

		private void AddNormaltext( Hashtable data, string text )
		{
			text = ReplaceNameTag( text );
			data.Add( KEY_TYPE, eTextType.NormalText );
			data.Add( KEY_TEXT, text );
			//SimpleTextにも格納する。
			m_simple_text += text;
		}

		private string ReplaceNameTag( string text )
		{
			return text.Replace( REPLACE_FAMILY_NAME, GetFamilyName() ).Replace( REPLACE_FIRST_NAME, GetFirstName() );
		}

		private string GetFamilyName()
		{
			return AppLocalUserData.GetLastName();
		}

		private string GetFirstName()
		{
			return AppLocalUserData.GetFirstName();
		}
	}
}
