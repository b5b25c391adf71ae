using System;
using System.Collections.Generic;

namespace Telrivia.MultiLabelist.LayoutFile
{
    public unsafe partial class MergeItemArray
    {
        /// <summary>
        /// The merge items, in the order of the native array; built on first read.
        /// </summary>
        public IList<MergeItem> Items
        {
            get
            {
                CMargeItemArray* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }
                return _items ?? ( _items = WrapElements( &pNativeInstance->Base, o => new MergeItem( (CMargeItem*)o ) ) );
            }
        }
    }
}
