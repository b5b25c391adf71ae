/*
 * Abstract root of all design objects, holding type, name, position, rotation and print mode.
 * Clone works as a template: it asks the concrete class for a new instance through CreateInstance
 * and copies the shared properties into it. Each subclass override then adds its own fields.
 */
#region Using
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using System;
using System.Xml.Serialization;
#endregion

namespace TELRIVIA.MLV5.IMConvert.File.Data.DesignObjects
{
    #region class DesignObjectBase
    [Serializable]
    public abstract class DesignObjectBase : MLDataBase
    {

        #region Constructor
        /// <summary>
        ///  コンストラクタ
        /// </summary>
        protected DesignObjectBase(EnumObjectType eObjectType)
        {
            this.ObjectType = eObjectType;
            this.Name = string.Empty;
            this.X = 0;
            this.Y = 0;
            this.Rotation = EnumRotation.Rotation0;
            this.PrintMode = EnumPrintMode.Print;
        }
        #endregion

        #region public
        #region Public Property
        /// <summary>
        /// ObjectType is not written to XML. After deserialization its value comes from the
        /// subclass constructor, which passes its fixed type to this constructor.
        /// </summary>
        [XmlIgnore] //XMLシリアライズ時には除外されるプロパティ。
        public EnumObjectType ObjectType
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            set;
        }

        public int X
        {
            get;
            set;
        }

        public int Y
        {
            get;
            set;
        }

        public EnumRotation Rotation
        {
            get;
            set;
        }

        public EnumPrintMode PrintMode
        {
            get;
            set;
        }
        #endregion

        #region Function
        /// <summary>
        /// オブジェクトの複製を生成する。
        /// </summary>
        /// <returns>複製生成されたオブジェクト</returns>
        public override object Clone()
        {
            DesignObjectBase clone = this.CreateInstance();

            // ObjectType has a private setter, so only code in this class, such as this line, can
            // copy it onto the clone.
            clone.ObjectType = this.ObjectType;
            clone.Name = this.Name;
            clone.X = this.X;
            clone.Y = this.Y;
            clone.Rotation = this.Rotation;
            clone.PrintMode = this.PrintMode;

            return clone;
        }
        /// <summary>
        /// Every concrete subclass must return a new instance of its own type, because subclass
        /// Clone overrides cast the result of base.Clone to that type.
        /// </summary>
        protected abstract DesignObjectBase CreateInstance();
        #endregion

        #endregion
    }
    #endregion
}
