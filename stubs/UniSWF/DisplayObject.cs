// Stand-in for the uniSWF Flash player's display list (namespace pumpkin.display): DisplayObject,
// DisplayObjectContainer, Stage and MovieClip. Objects are kept in their containers; nothing is drawn.
using System.Collections.Generic;

namespace pumpkin.display
{
    public class DisplayObject
    {
        internal DisplayObjectContainer parent;

        /// <summary>
        /// The stage this object is shown on, or null while it is on none.
        /// </summary>
        public Stage stage
        {
            get { return this as Stage ?? parent?.stage; }
        }
    }

    public class DisplayObjectContainer : DisplayObject
    {
        readonly List<DisplayObject> children = new List<DisplayObject>();

        public int numChildren
        {
            get { return children.Count; }
        }

        /// <summary>
        /// Puts the child on top, taking it from its old container first.
        /// </summary>
        public DisplayObject addChild(DisplayObject child)
        {
            child.parent?.children.Remove(child);
            child.parent = this;
            children.Add(child);
            return child;
        }

        public DisplayObject getChildAt(int index)
        {
            return children[index];
        }

        public void removeAllChildren()
        {
            foreach (DisplayObject child in children) child.parent = null;
            children.Clear();
        }
    }

    public class Stage : DisplayObjectContainer
    {
    }

    public class MovieClip : DisplayObjectContainer
    {
        int currentFrame = 1;

        public void gotoAndStop(int frame)
        {
            currentFrame = frame;
        }
    }
}
