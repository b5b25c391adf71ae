/*
 * Holds shapes in an ordered, observable collection where index 0 is the bottom and the last item
 * is the top. Lookups match shapes by their object data through EqualsObjectData rather than by
 * reference. The back and front queries split the collection around the first matching shape.
 */
using TELRIVIA.MLV5.Common.Design.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes {
    public class ArrayOfShape<T> : ObservableCollection<T> where T : ShapeBase {
        public bool HasShape { get { return Count > 0; } }
        public T TopShape { get { return !HasShape ? default(T) : this[Count - 1]; } }
        public T BottomShape { get { return !HasShape ? default(T) : this[0]; } }

        /// <summary>
        /// Returns the index of the first shape whose data matches, or -1 when none does.
        /// </summary>
        public int IndexOfEqualsData(DesignObject oObjectData) {
            int nIndex = 0;

            foreach (T oShape in this) {
                if (oShape.EqualsObjectData(oObjectData))
                    return nIndex;

                nIndex++;
            }

            return -1;
        }

        public bool ContainsEqualsData(DesignObject oObjectData) {
            return (IndexOfEqualsData(oObjectData) != -1);
        }

        public T GetShapeEqualsData(DesignObject oObjectData) {
            foreach (T _o in this) {
                if (_o.EqualsObjectData(oObjectData))
                    return _o;
            }

            return default(T);
        }

        /// <summary>
        /// Removes only the first match and does nothing when no shape matches.
        /// </summary>
        public void RemoveEqualsData(DesignObject oObjectData) {
            int nIndex = IndexOfEqualsData(oObjectData);
            if (nIndex >= 0)
                this.RemoveAt(nIndex);
        }

        /// <summary>
        /// Removes each given shape using the base collection's equality, not object data; a null
        /// argument is ignored.
        /// </summary>
        public void Remove(ArrayOfShape<T> oShapes) {
            if (oShapes == null)
                return;

            foreach (T oShape in oShapes) {
                base.Remove(oShape);
            }
        }

        /// <summary>
        /// Returns the shapes below the first match, without the match itself; with no match, every
        /// shape is returned.
        /// </summary>
        public ArrayOfShape<T> GetBackShapes(T oBaseShape) {
            ArrayOfShape<T> oShapes = new ArrayOfShape<T>();
            foreach (T o in this) {
                if (o.EqualsObjectData(oBaseShape.ObjectData))
                    break;
                oShapes.Add(o);
            }
            return oShapes;
        }
        /// <summary>
        /// Returns the shapes above the first match, without the match itself; with no match, the
        /// result is empty.
        /// </summary>
        public ArrayOfShape<T> GetFrontShapes(T oBaseShape) {
            ArrayOfShape<T> oShapes = new ArrayOfShape<T>();
            bool bStart = false;
            foreach (T o in this) {
                if (bStart) {
                    oShapes.Add(o);
                } else {
                    if (o.EqualsObjectData(oBaseShape.ObjectData))
                        bStart = true;
                }
            }
            return oShapes;
        }
    }
}
