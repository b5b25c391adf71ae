/*
 * A collection of related-file entries, each holding only a file name.
 */
namespace TELRIVIA.MLV5.Common.MLFileManager.Data
{
	public class ArrayOfRelatedFile: MLDataCollectionBase<RelatedFile>
	{
		public override object Clone()
		{
			// This is a shallow copy: the clone holds the same RelatedFile instances.
			var result = new ArrayOfRelatedFile();
			foreach (var item in this)
			{
				result.Add(item);
			}
			return result;
		}
	}

    public class RelatedFile
    {
	    public string FileName { get; set; }
    }
}
