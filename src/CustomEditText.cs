/*
 * Edit text widget that counts every instance built, through any constructor, in the static Count,
 * and whose SetTypeface ignores its arguments and always loads the bundled Cambria asset font.
 */
using Android.Content;
using Android.Util;
using Android.Support.V7.Widget;
using Android.Graphics;



namespace steeldesign{
    class CustomEditText:AppCompatEditText{
        /// <summary>
        /// Shared by all instances and never decremented.
        /// </summary>
        public static int Count;
        public CustomEditText(Context context):base(context){
            init(context);
        }
        public CustomEditText(Context context, IAttributeSet attribute):base(context,attribute){
            init(context);
        }
        public CustomEditText(Context context, IAttributeSet attribute, int defstyleattr):base(context,attribute,defstyleattr){
            init(context);
        }
        private void init(Context context){
            Count++;
        }

        public void SetTypeface(Typeface tf, int style){
            this.Typeface = Typeface.CreateFromAsset (this.Context.Assets, "cambria-58f625ae0038a.ttf");
        }

    }
}
