/*
 * RMQR version choice: Auto or an explicit Version1 through Version32, each with a display
 * resource key named after the member.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumRMQRVersion
	{
		/// <summary>
		/// Auto takes value 0, so it is also what default(EnumRMQRVersion) and an unset field hold.
		/// </summary>
		[DisplayString(ResourceKey = "EnumRMQRVersion.Auto")]
		Auto,
		/// <summary>
		/// Because Auto fills 0, each VersionN has integer value N; for example
		/// (int)EnumRMQRVersion.Version7 is 7, so a version number converts by a plain cast.
		/// </summary>
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version1")]
		Version1,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version2")]
		Version2,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version3")]
		Version3,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version4")]
		Version4,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version5")]
		Version5,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version6")]
		Version6,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version7")]
		Version7,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version8")]
		Version8,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version9")]
		Version9,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version10")]
		Version10,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version11")]
		Version11,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version12")]
		Version12,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version13")]
		Version13,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version14")]
		Version14,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version15")]
		Version15,
		/// <summary>
		/// Members are implicit and sequential, so inserting or reordering any member shifts the
		/// integer value of every member after it.
		/// </summary>
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version16")]
		Version16,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version17")]
		Version17,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version18")]
		Version18,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version19")]
		Version19,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version20")]
		Version20,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version21")]
		Version21,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version22")]
		Version22,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version23")]
		Version23,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version24")]
		Version24,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version25")]
		Version25,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version26")]
		Version26,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version27")]
		Version27,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version28")]
		Version28,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version29")]
		Version29,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version30")]
		Version30,
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version31")]
		Version31,
		/// <summary>
		/// Version32 is last at value 32; casting an int above 32 or below 0 does not throw but
		/// yields an unnamed value that Enum.IsDefined rejects.
		/// </summary>
		[DisplayString(ResourceKey = "EnumRMQRVersion.Version32")]
		Version32
	}
}
