/*
 * Version choice: Auto or an explicit Version1 through Version40, each member carrying a display
 * resource key built from its own name.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumVersion
	{
		/// <summary>
		/// Auto is value 0 and thus the default held by an unset EnumVersion field.
		/// </summary>
		[DisplayString(ResourceKey = "EnumVersion.Auto")]
		Auto,
		/// <summary>
		/// With Auto at 0, each VersionN equals N as an integer; (int)EnumVersion.Version25 is 25,
		/// and (EnumVersion)25 is Version25.
		/// </summary>
		[DisplayString(ResourceKey = "EnumVersion.Version1")]
		Version1,
		[DisplayString(ResourceKey = "EnumVersion.Version2")]
		Version2,
		[DisplayString(ResourceKey = "EnumVersion.Version3")]
		Version3,
		[DisplayString(ResourceKey = "EnumVersion.Version4")]
		Version4,
		[DisplayString(ResourceKey = "EnumVersion.Version5")]
		Version5,
		[DisplayString(ResourceKey = "EnumVersion.Version6")]
		Version6,
		[DisplayString(ResourceKey = "EnumVersion.Version7")]
		Version7,
		[DisplayString(ResourceKey = "EnumVersion.Version8")]
		Version8,
		[DisplayString(ResourceKey = "EnumVersion.Version9")]
		Version9,
		[DisplayString(ResourceKey = "EnumVersion.Version10")]
		Version10,
		[DisplayString(ResourceKey = "EnumVersion.Version11")]
		Version11,
		[DisplayString(ResourceKey = "EnumVersion.Version12")]
		Version12,
		[DisplayString(ResourceKey = "EnumVersion.Version13")]
		Version13,
		[DisplayString(ResourceKey = "EnumVersion.Version14")]
		Version14,
		[DisplayString(ResourceKey = "EnumVersion.Version15")]
		Version15,
		[DisplayString(ResourceKey = "EnumVersion.Version16")]
		Version16,
		[DisplayString(ResourceKey = "EnumVersion.Version17")]
		Version17,
		[DisplayString(ResourceKey = "EnumVersion.Version18")]
		Version18,
		[DisplayString(ResourceKey = "EnumVersion.Version19")]
		Version19,
		[DisplayString(ResourceKey = "EnumVersion.Version20")]
		Version20,
		[DisplayString(ResourceKey = "EnumVersion.Version21")]
		Version21,
		[DisplayString(ResourceKey = "EnumVersion.Version22")]
		Version22,
		[DisplayString(ResourceKey = "EnumVersion.Version23")]
		Version23,
		[DisplayString(ResourceKey = "EnumVersion.Version24")]
		Version24,
		[DisplayString(ResourceKey = "EnumVersion.Version25")]
		Version25,
		[DisplayString(ResourceKey = "EnumVersion.Version26")]
		Version26,
		[DisplayString(ResourceKey = "EnumVersion.Version27")]
		Version27,
		[DisplayString(ResourceKey = "EnumVersion.Version28")]
		Version28,
		[DisplayString(ResourceKey = "EnumVersion.Version29")]
		Version29,
		[DisplayString(ResourceKey = "EnumVersion.Version30")]
		Version30,
		[DisplayString(ResourceKey = "EnumVersion.Version31")]
		Version31,
		/// <summary>
		/// Members up to Version32 match EnumRMQRVersion by name and value, but the two are
		/// separate types, so converting between them needs an explicit cast.
		/// </summary>
		[DisplayString(ResourceKey = "EnumVersion.Version32")]
		Version32,
		/// <summary>
		/// Version33 through Version40 have no EnumRMQRVersion counterpart, so casting them to that
		/// type yields an unnamed value.
		/// </summary>
		[DisplayString(ResourceKey = "EnumVersion.Version33")]
		Version33,
		[DisplayString(ResourceKey = "EnumVersion.Version34")]
		Version34,
		[DisplayString(ResourceKey = "EnumVersion.Version35")]
		Version35,
		[DisplayString(ResourceKey = "EnumVersion.Version36")]
		Version36,
		[DisplayString(ResourceKey = "EnumVersion.Version37")]
		Version37,
		[DisplayString(ResourceKey = "EnumVersion.Version38")]
		Version38,
		[DisplayString(ResourceKey = "EnumVersion.Version39")]
		Version39,
		/// <summary>
		/// Version40 is last at 40; inserting members anywhere above shifts later values and breaks
		/// the rule that VersionN equals N.
		/// </summary>
		[DisplayString(ResourceKey = "EnumVersion.Version40")]
		Version40
	}
}
