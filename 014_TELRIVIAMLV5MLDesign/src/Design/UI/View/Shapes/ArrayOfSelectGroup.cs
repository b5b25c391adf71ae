using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes
{
    /// <summary>
    /// Group IDs are not checked for uniqueness on Add, so the same ID can appear twice; Remove
    /// deletes only the first match.
    /// </summary>
    public class ArrayOfSelectGroup : MLDataCollectionBase<SelectGroupItem>
    {
        public override object Clone()
        {
            ArrayOfSelectGroup oArray = new ArrayOfSelectGroup();
            foreach (SelectGroupItem oItem in this)
            {
                // Each item is cloned so the copy shares no group items with this collection.
                oArray.Add((SelectGroupItem)oItem.Clone());
            }

            return oArray;
        }

        /// <summary>
        /// 그룹을 가지고 있는지 여부 
        /// </summary>
        public bool HasGroup
        {
            // True as soon as there is one group, even when that group holds no objects.
            get { return Count >= 1; }
        }

        /// <summary>
        /// 그룹을 추가하는 함수처리
        /// </summary>
        /// <param name="nKey">등록될 그룹ID</param>
        public void Add(int nKey)
        {
            // Gives the new group an empty object list, not null, so later Name lookups in
            // ContainGroupSubObject do not meet a null list.
            Add(new SelectGroupItem()
            {
                GroupId = nKey,
                DesignObjects = new ArrayOfDesignObject(),
            });
        }

        /// <summary>
        /// 등록하는 함수처리
        /// </summary>
        /// <param name="nKey">등록될 그룹ID</param>
        /// <param name="value">등록된 그룹ID에 속할 개체</param>
        public void Add(int nKey, ArrayOfDesignObject value)
        {
            Add(new SelectGroupItem()
            {
                GroupId = nKey,
                DesignObjects = value,
            });
        }

        /// <summary>
        /// 제거하는 함수처리
        /// </summary>
        /// <param name="nKey">제거될 그룹ID</param>
        public void Remove(int nKey)
        {
            // Only the first group with this ID is removed; a missing ID is ignored without error.
            SelectGroupItem oRemove = this.Where(grp => grp.GroupId == nKey).FirstOrDefault();
            if (oRemove != null)
            {
                Remove(oRemove);
            }
        }

        /// <summary>
        /// Key가 있는지 판단하여 true,false 값 리턴
        /// </summary>
        /// <param name="key">찾을 Key 값</param>
        /// <returns></returns>
        public bool ContainsKey(int key)
        {
            if (this.Count(grp => grp.GroupId == key) > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 이름이 같으면 그룹화되면 안되는 속성이 있으면 리턴값이 true 그렇지 않으면 false 리턴
        /// </summary>
        /// <param name="oObjects"></param>
        /// <returns></returns>
        public bool ContainGroupSubObject(ArrayOfDesignObject oObjects)
        {
            // Stops at the first object whose name is already in any group; an empty collection
            // returns false.
            foreach (var oObject in oObjects)
            {
                if (ContainGroupSubObject(oObject))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 그룹화되면 안되는 속성이면 리턴값이 true 그렇지 않으면 false 리턴
        /// (이름이 같으면 안됨)
        /// </summary>
        /// <param name="oObjects"></param>
        /// <returns></returns>
        public bool ContainGroupSubObject(DesignObject oObject)
        {
            // Matching is by Name only, across all groups, so a different object with the same
            // name also counts as already grouped.
            if (Values.Count(objs => objs.Count(obj => obj.Name == oObject.Name) > 0) > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Key(GroupId) 속성
        /// </summary>
        public ICollection<int> Keys
        {
            get
            {
                // Select never returns null, so the null check always passes; the result is a new
                // list copy each time.
                var keys = this.Select(oGroup => oGroup.GroupId);
                if (keys != null)
                {
                    return keys.ToList<int>();
                }

                return new List<int>();
            }
        }

        /// <summary>
        /// Value(DesignObject) 속성
        /// </summary>
        public ICollection<ArrayOfDesignObject> Values
        {
            get
            {
                // Returns a new list, but the ArrayOfDesignObject entries in it are the live group
                // contents, not copies.
                var values = this.Select(oGroup => oGroup.DesignObjects);
                if (values != null)
                {
                    return values.ToList<ArrayOfDesignObject>();
                }

                return new List<ArrayOfDesignObject>();
            }
        }
    }
}
