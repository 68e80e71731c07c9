/// <summary>
/// A callable taking no arguments, passed to signals; two made from the same method are removed as
/// one listener.
/// </summary>
public delegate void Function1();
