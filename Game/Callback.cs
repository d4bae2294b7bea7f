/// <summary>
/// Delegate shapes with zero, one, two or four arguments, two passed by ref.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V, W>(ref T arg1, U arg2, ref V arg3, W arg4);
