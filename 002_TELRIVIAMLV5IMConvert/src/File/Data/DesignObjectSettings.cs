/*
 * Wraps the list of design objects that DesignSettings keeps as FrontSettings so the list can be
 * XML-serialized and deep-copied. The XmlArrayItem attributes tell XmlSerializer which concrete
 * element types the DesignObjects array may hold. Clone hands the copying to
 * ArrayOfDesignObject.Clone, which copies the list element by element.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.IMConvert.File.Data.DesignObjects;

namespace TELRIVIA.MLV5.IMConvert.File.Data
{
    [Serializable]
    public class DesignObjectSettings : MLDataBase
    {
        #region private
        private ArrayOfDesignObject mODesignObjects = new ArrayOfDesignObject();
        #endregion

        #region public
        [XmlArrayItem(Type = typeof(Text))]
        [XmlArrayItem(Type = typeof(Barcode))]
        [XmlArrayItem(Type = typeof(TwoDimensionCode))]
        [XmlArrayItem(Type = typeof(Graphic))]
        [XmlArrayItem(Type = typeof(Line))]
        [XmlArrayItem(Type = typeof(Rectangle))]
        [XmlArrayItem(Type = typeof(Triangle))]
        [XmlArrayItem(Type = typeof(Circle))]
        [XmlArrayItem(Type = typeof(Reverse))]
        [XmlArrayItem(Type = typeof(RedArea))]
        public ArrayOfDesignObject DesignObjects
        {
            get
            {
                return mODesignObjects;
            }
            set
            {
                // Assigning the instance already held does nothing, so NotifyPropertyChanged fires
                // only when a different collection or null is set.
                if (value != mODesignObjects)
                {
                    mODesignObjects = value;
                { NotifyPropertyChanged("DesignObjects"); }
                }
            }
        }
        #endregion

        #region Copy
        /// <summary>
        /// オブジェクトの複製を生成する。
        /// </summary>
        /// <returns>複製生成されたオブジェクト</returns>
        public override object Clone()
        {
            DesignObjectSettings clone = new DesignObjectSettings();

            // A null list stays null in the copy. Otherwise the clone gets its own collection of
            // cloned objects, and the assignment raises a notification on the clone because the
            // list differs from the clone's default list.
            if (this.DesignObjects != null)
            {
                clone.DesignObjects = this.DesignObjects.Clone() as ArrayOfDesignObject;
            }
            else
            {
                clone.DesignObjects = null;
            }

            return clone;
        }
        #endregion
    }

    
}
