/*
 * Holds the settings for a Pop: captions, handlers, placement, size and flags. Fade defaults to
 * 300, and the close button image is joined onto the configured image path. The setters return the
 * same object so calls can be chained.
 */
using System;
using System.Html;
using System.Runtime.CompilerServices;
using jQueryApi;

namespace ZendeNex
{
    public sealed class PopOptions
    {
        public string CancelFace;
        public jQueryEventHandler CancelFn;
        public string Classes;
        public string CloseBtnFace;
        public bool Closer;
        public jQueryEventHandler CloseFn;
        public Dictionary Css;
        public bool DragBar;
        public bool Draggable;
        public string FocusTo;
        public bool Glass;
        public bool Hider;
        public string Id;
        public int Left;
        public Action<PopOptions> ModifyFn;
        public string Msg;        
        public bool NoAddList;
        public bool NoEscKey;
        public bool NoGlassClose;
        public bool NoPelleRexClass;
        public bool NoRetKey;
        public string OkFace;
        public jQueryEventHandler OkFn;
        public Pop Pop;
        public string Style;
        public int Top;
        public int Width;
        public bool Cancel;
        public int Fade = 300;
        public bool Ok;

        public PopOptions(Pop pop)
        {
            this.Pop = pop;
            this.CloseBtnFace = Uri.Join(Project.Config.ImgPath2, "closebtn34.png");
        }

        public PopOptions SetOk(bool ic)
        {
            Ok = true;
            return this;
        }

        public PopOptions SetCancel(bool ic)
        {
            Cancel = true;
            return this;
        }

        [AlternateSignature]
        public extern PopOptions Set(string msg);

        [AlternateSignature]
        public extern PopOptions Set(PopOptions opt);

        /// <summary>
        /// Set handles three kinds of argument at run time. A function is called with this object
        /// so it can edit it, a string becomes Msg, and anything else is deep-merged by
        /// jQuery.Extend, so a partial options object overrides only the fields it names.
        /// </summary>
        public PopOptions Set(Action<PopOptions> fn)
        {
            switch (Type.GetScriptType(fn)) {
                case "function":
                    fn(this);
                    break;
                case "string":
                    Msg = (string)(object)fn;
                    break;
                default:
                    jQuery.Extend(true, this, fn);
                    break;
            }
            return this;
        }
    }
}
