/*
 * Turns one script command line such as NAME(a,b,c) into a dictionary of named string arguments.
 * Analyze removes every space and takes the text before the first opening parenthesis as the
 * command name. It then strips the name and all parentheses and splits the rest on commas.
 * AnalyzeCommand looks the name up in COMMAND_TABLE and uses the number of arguments to pick an
 * array of key names, which it pairs with the values in order. The only state is the static,
 * read-only set of tables, so calls do not affect each other; failures are logged and returned as
 * null, and values are never converted or range-checked.
 */
using UnityEngine;
using System.Collections.Generic;

namespace nortaRel
{
    public class AppAdvCommandAnalyzer : aeBase
    {
        /// <summary>
        /// Command names are matched against the text before the first opening parenthesis, after
        /// spaces are removed, using the dictionary's default case-sensitive ordinal comparison, so
        /// a name must be written exactly as one of these values.
        /// </summary>
        public const string BG_COMMAND = "BG";
        public const string CHARA_COMMAND = "CHARA";
        public const string CHARA_POS_COMMAND = "CHARA_POS";
        public const string CHARA_NURE_COMMAND = "CHARA_NURE";
        public const string MODEL_COMMAND = "MODEL";
        public const string MODEL_POS_COMMAND = "MODEL_POS";
        public const string ACTIVE_COMMAND = "ACTIVE";
        public const string ACTIVE_ONLY_COMMAND = "ACTIVE_ONLY";
        public const string HIDDEN_COMMAND = "HIDDEN";
        public const string DELETE_COMMAND = "DELETE";
        public const string MOTION_COMMAND = "MOTION";
        public const string ACTION_COMMAND = "ACTION";
        public const string IDLING_COMMAND = "IDLING";
        public const string MOTION_F_COMMAND = "MOTION_F";
        public const string ACTION_F_COMMAND = "ACTION_F";
        public const string IDLING_F_COMMAND = "IDLING_F";
        public const string CAMERA_COMMAND = "CAMERA";
        public const string CAMERA_ACT_COMMAND = "CAMERA_ACT";
        public const string SE_COMMAND = "SE";
        public const string SE_TIME_COMMAND = "SE_TIME";
        public const string SE_LOOP_COMMAND = "SE_LOOP";
        public const string SE_STOP = "SE_STOP";
        public const string VOICE_COMMAND = "VOICE";
        public const string BGM_COMMAND = "BGM";
        public const string BGM_STOP_COMMAND = "BGM_STOP";
        public const string FADE_OUT_COMMAND = "FADE_OUT";
        public const string FADE_IN_COMMAND = "FADE_IN";
        public const string SELECT_ADD_COMMAND = "SELECT_ADD";
        public const string SELECT_START_COMMAND = "SELECT_START";
        public const string GO_TO_COMMAND = "GO_TO";
        public const string END_COMMAND = "END";
        public const string START_COMMAND = "START";
        public const string TIME_ZONE_COMMAND = "TIME_ZONE";
        public const string PARTS_COMMAND = "PARTS";
        public const string PARTS_DELETE_COMMAND = "PARTS_DELETE";
        public const string EFFECT_COMMAND = "EFFECT";
        public const string EFFECT_COUNT_COMMAND = "EFFECT_COUNT";
        public const string EFFECT_POS_COMMAND = "EFFECT_POS";
        public const string EFFECT_STOP_COMMAND = "EFFECT_STOP";
        public const string SCREEN_EFFECT_COMMAND = "SCREEN_EFFECT";
        public const string SCREEN_EFFECT_TIME_COMMAND = "SCREEN_EFFECT_TIME";
        public const string SCREEN_EFFECT_COUNT_COMMAND = "SCREEN_EFFECT_COUNT";
        public const string SCREEN_EFFECT_STOP_COMMAND = "SCREEN_EFFECT_STOP";
        public const string TITLE_COMMAND = "TITLE";
	    public const string WINDOW_COMMAND = "WINDOW";
        public const string CHARA_ETC = "CHARA_ETC";
        public const string MODEL_ETC = "MODEL_ETC";

        /// <summary>
        /// Keys of the dictionary Analyze returns; KEY_COMMAND_TYPE is added to every non-null
        /// result, and the others appear only when the key array chosen for the command and
        /// argument count lists them.
        /// </summary>
        public const string KEY_COMMAND_TYPE = "type";
        public const string KEY_SUB_COMMAND_TYPE = "subcommand";
        public const string KEY_FILE_NAME = "filename";
        public const string KEY_POS_X = "posx";
        public const string KEY_POS_Y = "posy";
        public const string KEY_POS_Z = "posz";
        public const string KEY_ROT_X = "rotx";
        public const string KEY_ROT_Y = "roty";
        public const string KEY_ROT_Z = "rotz";
        public const string KEY_NAME = "name";
        public const string KEY_HEAD_FILE = "headfile";
        public const string KEY_BODY_FILE = "bodyfile";
        public const string KEY_WATER_FILE = "waterfile";
        public const string KEY_MODEL_TYPE = "modeltype";
        public const string KEY_ACTION = "action";
        public const string KEY_IDLING = "idling";
        public const string KEY_FACE_ACTION = "faceaction";
        public const string KEY_FACE_IDLING = "faceidring";
        public const string KEY_START = "start";
        public const string KEY_MODE = "mode";
        public const string KEY_TIME = "time";
        public const string KEY_COUNT = "count";
        public const string KEY_FADE_TIME = "fadetime";
        public const string KEY_COLOR_R = "color_r";
        public const string KEY_COLOR_G = "color_g";
        public const string KEY_COLOR_B = "color_b";
        public const string KEY_TEXT = "text";
        public const string KEY_EVENT = "event";
        public const string KEY_WAIT_TIME = "waittime";
        public const string KEY_TIME_ZONE = "timezone";
        public const string KEY_VIEW = "view";
        public const string KEY_SCALE = "scale";
        
        /// <summary>
        /// Signature for a function that maps split argument strings to a key/value table, the same
        /// shape AnalyzeCommand builds; this class declares it but never creates or invokes an
        /// instance of it.
        /// </summary>
        public delegate Dictionary<string, string> AnalyzerMethod(string[] analysis_text_array);

        /// <summary>
        /// No method in this class compares argument values with these strings; a mode argument is
        /// returned as the raw text found in the command.
        /// </summary>
        public const string MODE_IN = "in";
        public const string MODE_OUT = "out";
        public const string MODE_INOUT = "inout";

        public const string MODE_NONE = "none";

        /// <summary>
        /// Each key table maps an argument count, written as a decimal string, to the key names
        /// assigned to the arguments in order, so the count alone selects the form. For example
        /// BG(sky,0,1,2,0,90,0) splits into 7 values and picks the "7" entry, yielding
        /// filename=sky, posx=0, posy=1, posz=2, rotx=0, roty=90, rotz=0; BG with 2 arguments
        /// matches no entry and Analyze returns null.
        /// </summary>
        private static readonly Dictionary<string, string[]> BG_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_FILE_NAME}},
            {"7",new string[]{KEY_FILE_NAME,KEY_POS_X,KEY_POS_Y,KEY_POS_Z,KEY_ROT_X,KEY_ROT_Y,KEY_ROT_Z}},
        };
        /// <summary>
        /// CHARA accepts 3, 4 or 10 arguments; the water file must be given before a position and
        /// rotation can be, since the 10-argument form is the only one with coordinates.
        /// </summary>
        private static readonly Dictionary<string, string[]> CHARA_KEY_TABLE = new Dictionary<string, string[]>(){
            {"3",new string[]{KEY_NAME,KEY_HEAD_FILE,KEY_BODY_FILE}},
            {"4",new string[]{KEY_NAME,KEY_HEAD_FILE,KEY_BODY_FILE,KEY_WATER_FILE}},
            {"10",new string[]{KEY_NAME,KEY_HEAD_FILE,KEY_BODY_FILE,KEY_WATER_FILE,KEY_POS_X,KEY_POS_Y,KEY_POS_Z,KEY_ROT_X,KEY_ROT_Y,KEY_ROT_Z}},
        };
        private static readonly Dictionary<string, string[]> CHARA_POS_KEY_TABLE = new Dictionary<string, string[]>(){
            {"7",new string[]{KEY_NAME,KEY_POS_X,KEY_POS_Y,KEY_POS_Z,KEY_ROT_X,KEY_ROT_Y,KEY_ROT_Z}},
        };
        private static readonly Dictionary<string, string[]> CHARA_NURE_KEY_TABLE = new Dictionary<string, string[]>(){
            {"2",new string[]{KEY_NAME,KEY_WATER_FILE}},
        };
         /// <summary>
         /// MODEL forms differ only in count: with 3 arguments the second value is the model type
         /// and the file name moves to third place, while the 2-argument form has no model type, so
         /// the value in position two means a different key depending on how many values follow.
         /// </summary>
         private static readonly Dictionary<string, string[]> MODEL_KEY_TABLE = new Dictionary<string, string[]>(){
            {"2",new string[]{KEY_NAME,KEY_FILE_NAME}},
            {"8",new string[]{KEY_NAME,KEY_FILE_NAME,KEY_POS_X,KEY_POS_Y,KEY_POS_Z,KEY_ROT_X,KEY_ROT_Y,KEY_ROT_Z}},
            {"3",new string[]{KEY_NAME,KEY_MODEL_TYPE,KEY_FILE_NAME}},
            {"9",new string[]{KEY_NAME,KEY_MODEL_TYPE,KEY_FILE_NAME,KEY_POS_X,KEY_POS_Y,KEY_POS_Z,KEY_ROT_X,KEY_ROT_Y,KEY_ROT_Z}},
        };
        private static readonly Dictionary<string, string[]> MODEL_POS_KEY_TABLE = new Dictionary<string, string[]>(){
            {"7",new string[]{KEY_NAME,KEY_POS_X,KEY_POS_Y,KEY_POS_Z,KEY_ROT_X,KEY_ROT_Y,KEY_ROT_Z}},
        };
         /// <summary>
         /// The optional second argument is stored under KEY_WAIT_TIME; HIDDEN and DELETE below use
         /// the same 1-or-2 pattern.
         /// </summary>
         private static readonly Dictionary<string, string[]> ACTIVE_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_NAME}},
            {"2",new string[]{KEY_NAME,KEY_WAIT_TIME}},
        };
        private static readonly Dictionary<string, string[]> ACTIVE_ONLY_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_NAME}},
        };
        private static readonly Dictionary<string, string[]> HIDDEN_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_NAME}},
            {"2",new string[]{KEY_NAME,KEY_WAIT_TIME}},
        };
         private static readonly Dictionary<string, string[]> DELETE_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_NAME}},
            {"2",new string[]{KEY_NAME,KEY_WAIT_TIME}},
        };
        /// <summary>
        /// A trailing fourth value is stored as KEY_START; without it the result has no start key
        /// at all, so readers of the table must handle its absence.
        /// </summary>
        private static readonly Dictionary<string, string[]> MOTION_KEY_TABLE = new Dictionary<string, string[]>(){
            {"3",new string[]{KEY_NAME,KEY_ACTION,KEY_IDLING}},
            {"4",new string[]{KEY_NAME,KEY_ACTION,KEY_IDLING,KEY_START}},
        };
         private static readonly Dictionary<string, string[]> ACTION_KEY_TABLE = new Dictionary<string, string[]>(){
            {"2",new string[]{KEY_NAME,KEY_ACTION}},
            {"3",new string[]{KEY_NAME,KEY_ACTION,KEY_START}},
        };
        private static readonly Dictionary<string, string[]> IDLING_KEY_TABLE = new Dictionary<string, string[]>(){
            {"2",new string[]{KEY_NAME,KEY_IDLING}},
            {"3",new string[]{KEY_NAME,KEY_IDLING,KEY_START}},
        };
         /// <summary>
         /// Each face entry sits directly after the body entry it belongs to: name, action, face
         /// action, idling, face idling, then the optional start.
         /// </summary>
         private static readonly Dictionary<string, string[]> MOTION_F_KEY_TABLE = new Dictionary<string, string[]>(){
            {"5",new string[]{KEY_NAME,KEY_ACTION,KEY_FACE_ACTION,KEY_IDLING,KEY_FACE_IDLING}},
            {"6",new string[]{KEY_NAME,KEY_ACTION,KEY_FACE_ACTION,KEY_IDLING,KEY_FACE_IDLING,KEY_START}},
        };
        private static readonly Dictionary<string, string[]> ACTION_F_KEY_TABLE = new Dictionary<string, string[]>(){
            {"3",new string[]{KEY_NAME,KEY_ACTION,KEY_FACE_ACTION}},
            {"4",new string[]{KEY_NAME,KEY_ACTION,KEY_FACE_ACTION,KEY_START}},
        };
         private static readonly Dictionary<string, string[]> IDLING_F_KEY_TABLE = new Dictionary<string, string[]>(){
            {"3",new string[]{KEY_NAME,KEY_IDLING,KEY_FACE_IDLING}},
            {"4",new string[]{KEY_NAME,KEY_IDLING,KEY_FACE_IDLING,KEY_START}},
        };
        /// <summary>
        /// Camera forms grow from the end: 6 values give only position and rotation, 8 add mode and
        /// time, and 9 add a wait time, so a mode cannot be given without a time.
        /// </summary>
        private static readonly Dictionary<string, string[]> CAMERA_KEY_TABLE = new Dictionary<string, string[]>(){
            {"6",new string[]{KEY_POS_X,KEY_POS_Y,KEY_POS_Z,KEY_ROT_X,KEY_ROT_Y,KEY_ROT_Z}},
            {"8",new string[]{KEY_POS_X,KEY_POS_Y,KEY_POS_Z,KEY_ROT_X,KEY_ROT_Y,KEY_ROT_Z,KEY_MODE,KEY_TIME}},
            {"9",new string[]{KEY_POS_X,KEY_POS_Y,KEY_POS_Z,KEY_ROT_X,KEY_ROT_Y,KEY_ROT_Z,KEY_MODE,KEY_TIME,KEY_WAIT_TIME}},
        };
        private static readonly Dictionary<string, string[]> CAMERA_ACT_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_ACTION}},
            {"2",new string[]{KEY_ACTION,KEY_WAIT_TIME}},
        };
        private static readonly Dictionary<string, string[]> SE_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_FILE_NAME}},
        };
        private static readonly Dictionary<string, string[]> SE_TIME_KEY_TABLE = new Dictionary<string, string[]>(){
            {"3",new string[]{KEY_NAME,KEY_FILE_NAME,KEY_TIME}},
        };
        private static readonly Dictionary<string, string[]> SE_LOOP_KEY_TABLE = new Dictionary<string, string[]>(){
            {"3",new string[]{KEY_NAME,KEY_FILE_NAME,KEY_COUNT}},
        };
        private static readonly Dictionary<string, string[]> SE_STOP_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_NAME}},
        };
        private static readonly Dictionary<string, string[]> VOICE_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_FILE_NAME}},
        };
        private static readonly Dictionary<string, string[]> BGM_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_FILE_NAME}},
            {"2",new string[]{KEY_FILE_NAME,KEY_FADE_TIME}},
        };
        private static readonly Dictionary<string, string[]> BGM_STOP_KEY_TABLE = new Dictionary<string, string[]>(){
            {"0",new string[]{}},
            {"1",new string[]{KEY_FADE_TIME}},
        };
        /// <summary>
        /// With 1 argument the value is a time, with 3 it is a colour, and with 4 the colour comes
        /// first and the time last.
        /// </summary>
        private static readonly Dictionary<string, string[]> FADE_OUT_KEY_TABLE = new Dictionary<string, string[]>(){
            {"0",new string[]{}},
            {"1",new string[]{KEY_TIME}},
            {"3",new string[]{KEY_COLOR_R,KEY_COLOR_G,KEY_COLOR_B}},
            {"4",new string[]{KEY_COLOR_R,KEY_COLOR_G,KEY_COLOR_B,KEY_TIME}},
        };
        private static readonly Dictionary<string, string[]> FADE_IN_KEY_TABLE = new Dictionary<string, string[]>(){
            {"0",new string[]{}},
            {"1",new string[]{KEY_TIME}},
        };
        /// <summary>
        /// Text and event are separated only by the comma split, so a choice text that itself
        /// contains a comma gives 3 or more values, matches no entry, and makes Analyze return
        /// null.
        /// </summary>
        private static readonly Dictionary<string, string[]> SELECT_ADD_KEY_TABLE = new Dictionary<string, string[]>(){
            {"2",new string[]{KEY_TEXT,KEY_EVENT}},
        };
        private static readonly Dictionary<string, string[]> SELECT_START_KEY_TABLE = new Dictionary<string, string[]>(){
            {"0",new string[]{}},
        };
        private static readonly Dictionary<string, string[]> GO_TO_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_EVENT}},
        };
        private static readonly Dictionary<string, string[]> END_KEY_TABLE = new Dictionary<string, string[]>(){
            {"0",new string[]{}},
        };
        private static readonly Dictionary<string, string[]> START_KEY_TABLE = new Dictionary<string, string[]>(){
            {"0",new string[]{}},
        };
        private static readonly Dictionary<string, string[]> TIME_ZONE_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_TIME_ZONE}},
        };
        private static readonly Dictionary<string, string[]> PARTS_KEY_TABLE = new Dictionary<string, string[]>(){
            {"2",new string[]{KEY_NAME,KEY_FILE_NAME}},
        };
         private static readonly Dictionary<string, string[]> PARTS_DELETE_KEY_TABLE = new Dictionary<string, string[]>(){
            {"2",new string[]{KEY_NAME,KEY_FILE_NAME}},
        };
        private static readonly Dictionary<string, string[]> EFFECT_KEY_TABLE = new Dictionary<string, string[]>(){
            {"2",new string[]{KEY_NAME,KEY_FILE_NAME}},
            {"8",new string[]{KEY_NAME,KEY_FILE_NAME,KEY_POS_X,KEY_POS_Y,KEY_POS_Z,KEY_ROT_X,KEY_ROT_Y,KEY_ROT_Z}},
        };
        private static readonly Dictionary<string, string[]> EFFECT_COUNT_KEY_TABLE = new Dictionary<string, string[]>(){
            {"9",new string[]{KEY_NAME,KEY_FILE_NAME,KEY_COUNT,KEY_POS_X,KEY_POS_Y,KEY_POS_Z,KEY_ROT_X,KEY_ROT_Y,KEY_ROT_Z}},
        };
        private static readonly Dictionary<string, string[]> EFFECT_POS_KEY_TABLE = new Dictionary<string, string[]>(){
            {"7",new string[]{KEY_NAME,KEY_POS_X,KEY_POS_Y,KEY_POS_Z,KEY_ROT_X,KEY_ROT_Y,KEY_ROT_Z}},
        };
        private static readonly Dictionary<string, string[]> EFFECT_STOP_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_NAME}},
        };
        /// <summary>
        /// Screen effects carry only x, y and scale, with no z or rotation; the timed and counted
        /// variants below insert their extra value third, before these coordinates.
        /// </summary>
        private static readonly Dictionary<string, string[]> SCREEN_EFFECT_KEY_TABLE = new Dictionary<string, string[]>(){
            {"2",new string[]{KEY_NAME,KEY_FILE_NAME}},
            {"5",new string[]{KEY_NAME,KEY_FILE_NAME,KEY_POS_X,KEY_POS_Y,KEY_SCALE}},
        };
        private static readonly Dictionary<string, string[]> SCREEN_EFFECT_TIME_KEY_TABLE = new Dictionary<string, string[]>(){
            {"3",new string[]{KEY_NAME,KEY_FILE_NAME,KEY_TIME}},
            {"6",new string[]{KEY_NAME,KEY_FILE_NAME,KEY_TIME,KEY_POS_X,KEY_POS_Y,KEY_SCALE}},
        };
        private static readonly Dictionary<string, string[]> SCREEN_EFFECT_COUNT_KEY_TABLE = new Dictionary<string, string[]>(){
            {"3",new string[]{KEY_NAME,KEY_FILE_NAME,KEY_COUNT}},
            {"6",new string[]{KEY_NAME,KEY_FILE_NAME,KEY_COUNT,KEY_POS_X,KEY_POS_Y,KEY_SCALE}},
        };
        private static readonly Dictionary<string, string[]> SCREEN_EFFECT_STOP_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_NAME}},
        };
        private static readonly Dictionary<string, string[]> TITLE_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_TEXT}},
        };
        /// <summary>
        /// KEY_VIEW comes first and an optional KEY_TIME second.
        /// </summary>
        private static readonly Dictionary<string, string[]> WINDOW_KEY_TABLE = new Dictionary<string, string[]>(){
            {"1",new string[]{KEY_VIEW}},
            {"2",new string[]{KEY_VIEW,KEY_TIME}},
        };
        
        /// <summary>
        /// Top-level lookup from command name to its key table. A new command needs a constant, an
        /// entry here, and a key table in which every array has exactly as many names as the count
        /// in its key, because AnalyzeCommand indexes the array by argument position without
        /// checking its length.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string[]>> COMMAND_TABLE = new Dictionary<string, Dictionary<string, string[]>>(){
            {BG_COMMAND,BG_KEY_TABLE},
            {CHARA_COMMAND,CHARA_KEY_TABLE},
            {CHARA_POS_COMMAND,CHARA_POS_KEY_TABLE},
            {CHARA_NURE_COMMAND,CHARA_NURE_KEY_TABLE},
            {MODEL_COMMAND,MODEL_KEY_TABLE},
            {MODEL_POS_COMMAND,MODEL_POS_KEY_TABLE},
            {ACTIVE_COMMAND,ACTIVE_KEY_TABLE},
            {ACTIVE_ONLY_COMMAND,ACTIVE_ONLY_KEY_TABLE},
            {HIDDEN_COMMAND,HIDDEN_KEY_TABLE},
            {DELETE_COMMAND,DELETE_KEY_TABLE},
            {MOTION_COMMAND,MOTION_KEY_TABLE},
            {ACTION_COMMAND,ACTION_KEY_TABLE},
            {IDLING_COMMAND,IDLING_KEY_TABLE},
            {MOTION_F_COMMAND,MOTION_F_KEY_TABLE},
            {ACTION_F_COMMAND,ACTION_F_KEY_TABLE},
            {IDLING_F_COMMAND,IDLING_F_KEY_TABLE},
            {CAMERA_COMMAND,CAMERA_KEY_TABLE},
            {CAMERA_ACT_COMMAND,CAMERA_ACT_KEY_TABLE},
            {SE_COMMAND,SE_KEY_TABLE},
            {SE_TIME_COMMAND,SE_TIME_KEY_TABLE},
            {SE_LOOP_COMMAND,SE_LOOP_KEY_TABLE},
            {SE_STOP,SE_STOP_KEY_TABLE},
            {VOICE_COMMAND,VOICE_KEY_TABLE},
            {BGM_COMMAND,BGM_KEY_TABLE},
            {BGM_STOP_COMMAND,BGM_STOP_KEY_TABLE},
            {FADE_OUT_COMMAND,FADE_OUT_KEY_TABLE},
            {FADE_IN_COMMAND,FADE_IN_KEY_TABLE},
            {SELECT_ADD_COMMAND,SELECT_ADD_KEY_TABLE},
            {SELECT_START_COMMAND,SELECT_START_KEY_TABLE},
            {GO_TO_COMMAND,GO_TO_KEY_TABLE},
            {END_COMMAND,END_KEY_TABLE},
            {START_COMMAND,START_KEY_TABLE},
            {TIME_ZONE_COMMAND,TIME_ZONE_KEY_TABLE},
            {PARTS_COMMAND,PARTS_KEY_TABLE},
            {PARTS_DELETE_COMMAND,PARTS_DELETE_KEY_TABLE},
             {EFFECT_COMMAND,EFFECT_KEY_TABLE},
            {EFFECT_COUNT_COMMAND,EFFECT_COUNT_KEY_TABLE},
            {EFFECT_POS_COMMAND,EFFECT_POS_KEY_TABLE},
            {EFFECT_STOP_COMMAND,EFFECT_STOP_KEY_TABLE},
            {SCREEN_EFFECT_COMMAND,SCREEN_EFFECT_KEY_TABLE},
            {SCREEN_EFFECT_TIME_COMMAND,SCREEN_EFFECT_TIME_KEY_TABLE},
            {SCREEN_EFFECT_COUNT_COMMAND,SCREEN_EFFECT_COUNT_KEY_TABLE},
            {SCREEN_EFFECT_STOP_COMMAND,SCREEN_EFFECT_STOP_KEY_TABLE},
            {TITLE_COMMAND,TITLE_KEY_TABLE},
            {WINDOW_COMMAND,WINDOW_KEY_TABLE},
        };

        /// <summary>
        /// Parses one command and returns its keyed arguments, or null when the name is missing,
        /// unknown or used with an unsupported number of arguments. Trace: "SE_TIME(a, b.wav, 2)"
        /// becomes "SE_TIME(a,b.wav,2)" and the name is SE_TIME. The rest, "(a,b.wav,2)", loses its
        /// parentheses and splits into 3 values, giving type=SE_TIME, name=a, filename=b.wav,
        /// time=2. command_text must not be null, since Replace is called on it directly.
        /// </summary>
        public Dictionary<string, string> Analyze(string command_text)
        {
            // Every space is removed, including those inside argument values, so a TITLE text of
            // two words reaches the table as one joined word; other whitespace such as tabs is
            // kept.
            string command_text_delete_space = command_text.Replace(" ", string.Empty);

            string command_type = GetCommandType(command_text_delete_space);
            // GetCommandType gives an empty string when there is no opening parenthesis or when it
            // is the first character, so text without a name stops here.
            if (command_type == null || command_type.Length == 0)
            {
                aeDebug.Error("command_type error");
                return null;
            }

            // Only the text after the command name is split, so the name's own characters are
            // never read as an argument.
            string[] analysis_text_array = GetAnalysisStringArray(command_text_delete_space, command_type);

            return AnalyzeCommand(command_type, analysis_text_array);
        }

        /// <summary>
        /// Builds the result table: adds the command type, returns early for an empty argument
        /// list, then checks the name and the argument count against COMMAND_TABLE and pairs each
        /// value with its key. Values are stored unchanged as strings.
        /// </summary>
        private Dictionary<string, string> AnalyzeCommand(string command_type, string[] analysis_text_array)
        {
            aeDebug.Log("***************** AnalyzeCommand!!!!!");

            Dictionary<string, string> command_analysis_table = new Dictionary<string, string>();

            command_analysis_table.Add(KEY_COMMAND_TYPE, command_type);

            aeDebug.Log("command_type :" + command_type);
            
            int param_count = analysis_text_array.Length;
            // NAME() yields a single empty string from the split, which is treated as no
            // arguments; this return happens before COMMAND_TABLE is consulted, so any name with
            // empty parentheses gets a table holding only the type.
            if (param_count == 1 && analysis_text_array[0].Length == 0)
            {
                return command_analysis_table;
            }

            if (!COMMAND_TABLE.ContainsKey(command_type))
            {
                aeDebug.Log("command name error : " + command_type);
                return null;
            }
            Dictionary<string, string[]> command_param_table = COMMAND_TABLE[command_type];
            // The count is converted to its decimal string because the key tables use strings like
            // "7" as keys; a trailing comma adds an empty value and raises the count by one.
            if (command_param_table.ContainsKey(param_count.ToString()))
            {
                string[] param_key_array = command_param_table[param_count.ToString()];

                // Values are paired by position with the chosen key array; Dictionary.Add would
                // throw if one array listed the same key twice.
                for (int i = 0; i < analysis_text_array.Length; i++)
                {
                    command_analysis_table.Add(param_key_array[i], analysis_text_array[i]);
                }
            }
            else
            {
                aeDebug.Log("command format error command name : " + command_type);
                return null;
            }

            foreach(string key in command_analysis_table.Keys)
            {
                aeDebug.Log(key + ":" + command_analysis_table[key]);
            }

            return command_analysis_table;
        }

        /// <summary>
        /// Returns the text before the first opening parenthesis, or an empty string when there is
        /// none; for "BGM(x)" this is "BGM".
        /// </summary>
        private string GetCommandType(string command_text)
        {
            int t = command_text.IndexOf("(");
            if (t < 0)
            {
                return string.Empty;
            }
            return command_text.Substring(0, t);
        }

        /// <summary>
        /// Removes the leading command name, deletes every parenthesis, and splits what remains on
        /// commas with StringSplitOptions.None, so empty values between or after commas are kept
        /// and counted.
        /// </summary>
        private string[] GetAnalysisStringArray(string command_text, string command_type)
        {
            string str = GetCommandTypeDeleteString(command_text, command_type);

            str = GetParenthesesDeleteString(str);

            //  分割して命令の引数を取得
            string[] analysis_text_array = str.Split(new string[] { "," }, System.StringSplitOptions.None);

            return analysis_text_array;
        }

        //  命令タイプの文字列を抜いた文字列を取得
        private string GetCommandTypeDeleteString(string command_text, string command_type)
        {
            // Cuts off the first command_type.Length characters; this matches the name because
            // GetCommandType took the name from the start of the same string.
            int command_type_length = command_type.Length;
            return command_text.Substring(command_type_length, command_text.Length - command_type_length);
        }

        //  括弧を抜いた文字列を取得
        private string GetParenthesesDeleteString(string command_text)
        {
            // All parentheses are deleted, not only the outer pair, so a parenthesis inside an
            // argument value is lost as well.
            return command_text.Replace("(", string.Empty).Replace(")", string.Empty);
        }

        //  指定された文字列配列の要素がfloat型かチェック
        private bool CheckFloatFormat(string[] analysis_text_array, int start_index, int end_index)
        {
            // Checks the half-open range from start_index up to but not including end_index and
            // stops at the first value that does not parse. An empty range returns true, and the
            // indices must lie within the array or the indexer throws.
            for (int i = start_index; i < end_index; i++)
            {
                float result;
                // float.TryParse here uses the current culture's number format, so whether a
                // decimal point or a comma is accepted depends on the device settings.
                bool res = float.TryParse(analysis_text_array[i], out result);

                if (!res)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
