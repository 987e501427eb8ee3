/*
 * Three generic structs store a fixed number of values of one type (three, four or eight) in
 * private fields reached only by an integer index. Each getter and setter maps the index to a
 * field with a switch, with 0 as the first field, and any other index, including negatives, throws
 * IndexOutOfRangeException. Because these are structs, an assigned or passed copy is separate, so
 * setting a component on the copy leaves the original unchanged.
 */
using System;

/// <summary>
/// Holds components 0 to 2; a default instance has every component set to default(T).
/// </summary>
public struct Triple<T>
{
    #region Fields

    private T mX;

    private T mY;

    private T mZ;

    #endregion Fields

    #region Methods

    /// <summary>
    /// Reads a component by index, e.g. index 1 returns mY and index 3 throws.
    /// </summary>
    public T GetComponent(int index)
    {
        switch (index)
        {
            case 0:
                return this.mX;

            case 1:
                return this.mY;

            case 2:
                return this.mZ;

            default:
                throw new IndexOutOfRangeException();
        }
    }

    /// <summary>
    /// Writes in place, so calling it on a property result or a readonly field changes only a
    /// temporary copy.
    /// </summary>
    public void SetComponent(int index, T value)
    {
        switch (index)
        {
            case 0:
                this.mX = value;
                break;

            case 1:
                this.mY = value;
                break;

            case 2:
                this.mZ = value;
                break;

            default:
                throw new IndexOutOfRangeException();
        }
    }

    #endregion Methods
}

/// <summary>
/// Same indexing as Triple with a fourth component, mW, at index 3.
/// </summary>
public struct Quad<T>
{
    #region Fields

    private T mX;

    private T mY;

    private T mZ;

    private T mW;

    #endregion Fields

    #region Methods

    public T GetComponent(int index)
    {
        switch (index)
        {
            case 0:
                return this.mX;

            case 1:
                return this.mY;

            case 2:
                return this.mZ;

            case 3:
                return this.mW;

            default:
                throw new IndexOutOfRangeException();
        }
    }

    public void SetComponent(int index, T value)
    {
        switch (index)
        {
            case 0:
                this.mX = value;
                break;

            case 1:
                this.mY = value;
                break;

            case 2:
                this.mZ = value;
                break;

            case 3:
                this.mW = value;
                break;

            default:
                throw new IndexOutOfRangeException();
        }
    }

    #endregion Methods
}

/// <summary>
/// Uses GetElement and SetElement rather than the component names of Triple and Quad; valid indexes
/// run from 0 to 7.
/// </summary>
public struct Octet<T>
{
    #region Fields

    private T m0;

    private T m1;

    private T m2;

    private T m3;

    private T m4;

    private T m5;

    private T m6;

    private T m7;

    #endregion Fields

    #region Methods

    public T GetElement(int index)
    {
        switch (index)
        {
            case 0:
                return this.m0;

            case 1:
                return this.m1;

            case 2:
                return this.m2;

            case 3:
                return this.m3;

            case 4:
                return this.m4;

            case 5:
                return this.m5;

            case 6:
                return this.m6;

            case 7:
                return this.m7;

            default:
                throw new IndexOutOfRangeException();
        }
    }

    public void SetElement(int index, T value)
    {
        switch (index)
        {
            case 0:
                this.m0 = value;
                break;

            case 1:
                this.m1 = value;
                break;

            case 2:
                this.m2 = value;
                break;

            case 3:
                this.m3 = value;
                break;

            case 4:
                this.m4 = value;
                break;

            case 5:
                this.m5 = value;
                break;

            case 6:
                this.m6 = value;
                break;

            case 7:
                this.m7 = value;
                break;

            default:
                // Index 8 or higher, or any negative index, lands here and leaves every element
                // unchanged.
                throw new IndexOutOfRangeException();
        }
    }

    #endregion Methods
}
