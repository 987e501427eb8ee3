/*
 * Holds a fixed pair of values as two fields rather than an array, so the struct needs no separate
 * array. The indexer routes every read and write through two switch methods.
 */
using System;

/// <summary>
/// Two values held inline, read and written by index 0 or 1.
/// </summary>
public struct FixedArray2<T>
{
    public T Value0;
    public T Value1;

    public T this[int index]
    {
        get { return GetByIndex(index); }
        set { SetByIndex(index, value); }
    }

    public T GetByIndex(int index)
    {
        switch (index)
        {
            case 0:
                return Value0;
            case 1:
                return Value1;
            default:
                // Any index other than 0 or 1 throws IndexOutOfRangeException, the same exception
                // an array throws.
                throw new IndexOutOfRangeException();
        }
    }

    public void SetByIndex(int index, T value)
    {
        switch (index)
        {
            case 0:
                Value0 = value;
                break;
            case 1:
                Value1 = value;
                break;
            default:
                throw new IndexOutOfRangeException();
        }
    }
}
