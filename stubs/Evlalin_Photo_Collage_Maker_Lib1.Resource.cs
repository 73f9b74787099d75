// Stand-in for the resource library Evlalin_Photo_Collage_Maker_Lib1, which is not part of these
// sources: the pictures it serves (the status-bar waiting animation, the pause and continue icons)
// are blank placeholders.
using System.Drawing;

namespace Evlalin_Photo_Collage_Maker_Lib1
{
    public static class Resource
    {
        private static Image[] frames = new Image[10];

        private static Image Frame(int index)
        {
            lock (frames)
            {
                if (frames[index] == null) frames[index] = new Bitmap(16, 16);
                return frames[index];
            }
        }

        public static Image waitinganimation1 { get { return Frame(1); } }
        public static Image waitinganimation2 { get { return Frame(2); } }
        public static Image waitinganimation3 { get { return Frame(3); } }
        public static Image waitinganimation4 { get { return Frame(4); } }
        public static Image waitinganimation5 { get { return Frame(5); } }
        public static Image waitinganimation6 { get { return Frame(6); } }
        public static Image waitinganimation7 { get { return Frame(7); } }
        public static Image waitinganimation8 { get { return Frame(8); } }
        public static Image _31 { get { return Frame(0); } }
        public static Image _41 { get { return Frame(9); } }
    }
}
