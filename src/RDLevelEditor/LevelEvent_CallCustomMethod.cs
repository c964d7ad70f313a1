/*
 * Lets a level event read, set, increment or decrement a field, or invoke a method, on the level,
 * the VFX controller or one of four rooms by reflection from a text expression. Prepare runs
 * first: it expands curly-bracket variables, strips a target prefix, decides between field access
 * and method call, and caches the resulting FieldInfo or MethodInfo, the target instance and the
 * raw argument text. Run then executes on the scheduled beat, converting argument strings to
 * values each time and refusing to act if any conversion failed. Execution time and sort offset
 * are taken from the event's own serialized properties during Prepare.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

namespace RDLevelEditor
{
    [LevelEventInfo(LevelEventExecutionTime.OnBar, 0, useRooms: RoomsUsage.NotUsed, overrideVFX: true, overrideSong: true, defaultOrderOffset: -10)]
    public class LevelEvent_CallCustomMethod : LevelEvent_Base
    {
        /// <summary>
        /// The whole expression, e.g. "vfx.Foo(1, 2.5)", "room[1].x = 3" or "count++"; Prepare
        /// overwrites it with the stripped form.
        /// </summary>
        [JsonProperty("methodName")]
        [InputField(null, UnityEngine.UI.InputField.LineType.SingleLine, 999, 14, multiline: true)]
        public string methodName { get; set; }

        /// <summary>
        /// Results cached by Prepare and consumed by Run; at most one of method and field is used
        /// per run.
        /// </summary>
        MethodInfo method;
        FieldInfo field;
        object instance = null;
        bool hasArguments = false;
        string[] argString;

        Operation operation;
        string strArg = "";
        /// <summary>
        /// Reset at the start of each run and set by any failed argument or value conversion.
        /// </summary>
        bool anyErrorDecoding;

        [JsonProperty("executionTime")]
        public LevelEventExecutionTime levelEventExecution { get; set; } = LevelEventExecutionTime.OnBar;
        [JsonProperty("sortOffset")]
        public int sortOffset { get; set; }

        enum Operation { Set, Increment, Decrement, Get };

        public override IEnumerator Prepare()
        {
            // Variables in curly brackets are expanded once at prepare time, so later changes to
            // them do not alter which member is targeted.
            methodName = game.currentLevel.EvaluateCurlyBracketsInString(methodName);
            executionTime = levelEventExecution;
            sortOrderOffset = sortOffset;

            var levelType = level.GetType();
            Type type = null;

            // A prefix picks both the type searched first and the instance used; without one,
            // lookups go to the level type with the level as instance.
            if (methodName.StartsWith("vfx."))
            {
                methodName = methodName.Remove(0, 4);
                type = typeof(scrVfxControl);
                instance = vfx;
            }

            if (methodName.StartsWith("level."))
            {
                methodName = methodName.Remove(0, 6);
            }

            if (methodName.StartsWith("room[0].") || methodName.StartsWith("room[1].") || methodName.StartsWith("room[2].") || methodName.StartsWith("room[3]."))
            {
                // The digit after "room[" gives the room index, e.g. "room[2].foo" gives n = 2 and
                // the remaining text "foo".
                int n = methodName[5] - '0';
                methodName = methodName.Remove(0, 8);
                type = typeof(RDRoom);
                instance = game.rooms[n];
            }

            // Text is treated as a field access unless it has "(" and no "=", e.g. "Shake(2)" is a
            // method while "x = 3" and "x++" are fields.
            bool isField = !(methodName.IndexOf("(") != -1 && methodName.IndexOf("=") == -1);

            // field
            if (isField)
            {
                string fieldName = methodName;
                int index = -1;

                // "=" is checked before "++" and "--"; if none is found, index stays -1 and the
                // operation becomes Get.
                index = methodName.IndexOf("=");

                if (index != -1)
                {
                    operation = Operation.Set;
                }
                else
                {
                    index = methodName.IndexOf("++");
                    if (index != -1)
                    {
                        operation = Operation.Increment;
                    }
                    else
                    {
                        index = methodName.IndexOf("--");
                        operation = Operation.Decrement;
                    }
                }

                if (index == -1)
                {
                    operation = Operation.Get;
                }

                // For "count++" the index is 5, giving field name "count".
                fieldName = index != -1 ? methodName.Substring(0, index).Trim() : methodName.Trim();

                if (operation == Operation.Set)
                {
                    // Everything after the "=" is kept as the value expression, e.g. "speed = 2.5"
                    // stores "2.5".
                    strArg = methodName.Substring(index + 1, methodName.Length - index - 1).Trim();
                }

                // The prefixed type is searched first, then the level type, so a level field is
                // found even after a vfx or room prefix.
                if (type != null)
                    field = type.GetField(fieldName);

                if (field == null)
                    field = levelType.GetField(fieldName);

                if (field != null && instance == null) instance = level;

                // An unresolved field name falls through to method lookup instead of failing.
                if (field == null)
                {
                    isField = false;
                }
            }

            // methods (no else statement because field check could fail)
            if (!isField)
            {
                string methodName_t = methodName;
                string methodArgsString = null;
                bool foundArgs = false;
                // A "(" at position 0 leaves no method name, so such text is looked up whole with
                // no arguments.
                int parameterMark = methodName.IndexOf("(");
                if (parameterMark > 0)
                {
                    methodName_t = methodName.Substring(0, parameterMark).Trim();
                    // Keeps the text from "(" to the end, parentheses included, for
                    // RDEditorUtils.GetParameters to split.
                    methodArgsString = methodName.Substring(parameterMark, (methodName.Length - (parameterMark)) - 0);
                    foundArgs = true;
                }

                if (type != null)
                    method = type.GetMethod(methodName_t);

                if (method == null && levelType != null)
                    method = levelType.GetMethod(methodName_t);

                if (method != null && instance == null) instance = level;

                if (foundArgs)
                {
                    argString = RDEditorUtils.GetParameters(methodArgsString);

                    if (argString != null) hasArguments = true;
                }

                // With neither member found, Run does nothing except refresh the editor panel.
                if (method == null) Debug.LogWarning("CallCustomMethod: Method " + methodName + " doesn't exist");
            }

            prepared = true;
            yield return null;
        }

        public override void Run()
        {
            RunOnBeat(() =>
            {
                anyErrorDecoding = false;
                if (method != null)
                {
                    List<object> args = new List<object>();

                    if (hasArguments)
                    {
                        // Each argument is typed by its text in this order: "str:" gives the rest
                        // as a string, a quoted value gives the inside, text containing true or
                        // false gives a bool, a dot gives a float, and anything else an int; e.g.
                        // ("abc", 3, 1.5) gives "abc", 3 and 1.5f.
                        foreach (var arg in argString)
                        {
                            string str = arg.Trim();
                            if (str.Contains("str:"))
                            {
                                args.Add(str.Remove(0, 4));
                            }
                            else if (str.StartsWith('"') && str.EndsWith('"') && str.Length > 1)
                            {
                                args.Add(str.Substring(1, str.Length - 2));
                            }
                            else if (str.Contains("true"))
                            {
                                args.Add(true);
                            }
                            else if (str.Contains("false"))
                            {
                                args.Add(false);
                            }
                            else if (str.Contains("."))
                            {
                                args.Add(DecodeFloatWrapper(str));
                            }
                            else
                            {
                                args.Add(DecodeIntWrapper(str));
                            }
                        }
                    }

                    // All arguments are converted before this check so every failure is logged,
                    // but the method is never invoked with a failed value.
                    if (anyErrorDecoding) return;

                    // Passes null rather than an empty array when the call had no parentheses.
                    method.Invoke(instance, hasArguments ? args.ToArray() : null);
                }
                else if (field != null)
                {
                    if (operation == Operation.Set)
                    {
                        object var = null;
                        if (strArg.Contains("str:"))
                        {
                            var = RDEditorUtils.DecodeString(strArg).Remove(0, 4);
                        }
                        else
                        {
                            object obj = null;
                            try
                            {
                                // The value may reference level variables; an evaluation error is
                                // logged and the assignment skipped.
                                obj = game.currentLevel.EvalStringWithVariables(strArg);
                            }
                            catch (Exception ex)
                            {
                                anyErrorDecoding = true;
                                Debug.Log($"ERROR decoding {strArg} in custom method {methodName}: {ex}");
                                return;
                            }
                            // The evaluated value is converted to the field's type; anything not
                            // bool or int is treated as float, and Convert.ToInt32 rounds rather
                            // than truncates a fractional number.
                            if (field.FieldType == typeof(bool))
                            {
                                var = Convert.ToBoolean(obj);
                            }
                            else if (field.FieldType == typeof(int))
                            {
                                var = Convert.ToInt32(obj);
                            }
                            else
                            {
                                var = Convert.ToSingle(obj);
                            }
                        }

                        field.SetValue(instance, var);
                    }
                    else if (operation == Operation.Increment)
                    {
                        // Increment and decrement assume the field is int or float; for "count++"
                        // on an int holding 4 the stored result is 5.
                        if (field.FieldType == typeof(int))
                        {
                            field.SetValue(instance, (int)field.GetValue(instance) + 1);
                        }
                        else
                        {
                            field.SetValue(instance, (float)field.GetValue(instance) + 1);
                        }
                    }
                    else if (operation == Operation.Decrement)
                    {
                        if (field.FieldType == typeof(int))
                        {
                            field.SetValue(instance, (int)field.GetValue(instance) - 1);
                        }
                        else
                        {
                            field.SetValue(instance, (float)field.GetValue(instance) - 1);
                        }
                    }
                }

                // Refreshes the editor's inspector so changed values show when playing inside the
                // editor.
                if (editor != null)
                    editor.ipm.UpdateBlankPanel();
            });
        }

        /// <summary>
        /// A plain integer literal is parsed directly; otherwise the text is evaluated as an
        /// expression with level variables, e.g. "myVar + 1".
        /// </summary>
        public int DecodeIntWrapper(string str)
        {
            if (int.TryParse(str, out int result))
            {
                return result;
            }
            else
            {
                // record decoding issue
                try
                {
                    return Convert.ToInt32(game.currentLevel.EvalStringWithVariables(str));
                }
                catch (Exception ex)
                {
                    anyErrorDecoding = true;
                    Debug.Log($"ERROR decoding {str} in custom method {methodName}: {ex}");
                    // On failure the caller gets 0, and the error flag makes Run skip the invoke.
                    return 0;
                }
            }
        }

        /// <summary>
        /// Same approach as DecodeIntWrapper, with the evaluated result passed through
        /// RDEditorUtils.DecodeFloat.
        /// </summary>
        public float DecodeFloatWrapper(string str)
        {
            if (float.TryParse(str, out float result))
            {
                return result;
            }
            else
            {
                // record decoding issue
                try
                {
                    return RDEditorUtils.DecodeFloat(game.currentLevel.EvalStringWithVariables(str));
                }
                catch (Exception ex)
                {
                    anyErrorDecoding = true;
                    Debug.Log($"ERROR decoding {str} in custom method {methodName}: {ex}");
                    return 0;
                }
            }
        }

        public override string GetTooltipText()
        {
            // After Prepare this shows the expanded text with any target prefix removed.
            return methodName;
        }
    }
}
