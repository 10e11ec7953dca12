#pragma warning disable 1591

using System;

namespace JetBrains.Annotations
{
  /// <summary>
  /// Specifies the kind of condition an assertion method checks
  /// </summary>
  internal enum AssertionConditionType
  {
    /// <summary>Lightweight check of given expression to be true</summary>
    IS_TRUE = 0,
    /// <summary>Lightweight check of given expression to be false</summary>
    IS_FALSE = 1,
    /// <summary>Lightweight check of given expression to be null reference</summary>
    IS_NULL = 2,
    /// <summary>Lightweight check of given expression to be not null reference</summary>
    IS_NOT_NULL = 3
  }

  /// <summary>Describes how a method accesses a collection</summary>
  [Flags]
  internal enum CollectionAccessType
  {
    /// <summary>Method does not access the collection.</summary>
    None,
    /// <summary>Method does not modify accessible collections.</summary>
    Read = 1,
    /// <summary>Method can change content of accessible collection items, such as method Collection[i] = value.</summary>
    ModifyExistingContent = 1 << 1,
    /// <summary>Method can operate with accessible collection itself, such as Collection.Add(value)</summary>
    UpdatedContent = ModifyExistingContent | (1 << 2)
  }

  /// <summary>Describes the kind of implicit use of a symbol</summary>
  [Flags]
  internal enum ImplicitUseKindFlags
  {
    /// <summary>
    /// Default may refer to members declared after it within the enum. It equals 1 | 2 | 4 = 7.
    /// Note that UpdatedContent above is 6 because it includes ModifyExistingContent, so a test for
    /// ModifyExistingContent also matches UpdatedContent.
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
    /// <summary>Only entity marked with attribute considered used</summary>
    Access = 1,
    /// <summary>Indicates implicit assignment to a member</summary>
    Assign = 1 << 1,
    /// <summary>
    /// Indicates implicit instantiation of a type with fixed constructor signature.
    /// That means any unused constructor parameters won't be reported as such.
    /// </summary>
    InstantiatedWithFixedConstructorSignature = 1 << 2,
    /// <summary>Indicates implicit instantiation of a type</summary>
    InstantiatedNoFixedConstructorSignature = 1 << 3
  }

  /// <summary>Describes which parts of a symbol an implicit use applies to</summary>
  [Flags]
  internal enum ImplicitUseTargetFlags
  {
    /// <summary>
    /// Default equals Itself, which is 1. WithMembers is 3, so a test for Itself also matches
    /// WithMembers.
    /// </summary>
    Default = Itself,
    /// <summary>Specifies that attributed attribute should be applied to symbol's itself</summary>
    Itself = 1,
    /// <summary>Indicates default usage for members on instantiation of a type</summary>
    Members = 1 << 1,
    /// <summary>Indicates default usage for symbol itself and its members on instantiation of a type</summary>
    WithMembers = Itself | Members
  }
}
