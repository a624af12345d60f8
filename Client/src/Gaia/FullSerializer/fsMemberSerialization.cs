namespace Gaia.FullSerializer {
    /// <summary>
    /// Controls what defaults to use when querying for serializable fields and properties.
    /// </summary>
    public enum fsMemberSerialization {
        /// <summary>
        /// Only opt-in fields and properties will be serialized/deserialized (using the
        /// [SerializeField] annotation). This is the recommended default, as it
        /// enables you to innocuously change serialized members.
        /// </summary>
        OptIn,

        /// <summary>
        /// Everything is serialized/deserialized. You can use the [NotSerialized]
        /// annotation to skip a member.
        /// </summary>
        OptOut,

        /// <summary>
        /// This uses the default member serialization that is preferred on the platform
        /// that fsGlobalConfig.IsDefaultPublicMemberSerializationForOptOut describes. It
        /// is either OptIn or OptOut.
        /// </summary>
        Default,
    }
}
