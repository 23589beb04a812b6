using System;
using System.Collections;

namespace OpenNETCF.Net
{
	/// <summary>
	/// A collection of DestinationInfo types
	/// </summary>
	public class DestinationInfoCollection : CollectionBase 
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DestinationInfoCollection"/> class.
		/// </summary>
		public DestinationInfoCollection()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DestinationInfoCollection"/> class.
		/// </summary>
        public DestinationInfoCollection(DestinationInfo[] items)
        {
            // Passing a null array throws a NullReferenceException from the foreach.
            this.AddRange(items);
        }
        
	    /// <summary>
	    /// Copies the elements of the specified <see cref="DestinationInfo"/> array to the end of the collection.
	    /// </summary>
	    public virtual void AddRange(DestinationInfo[] items)
	    {
		    // Items are appended in array order; null elements are accepted as they are.
		    foreach (DestinationInfo item in items)
		    {
			    this.List.Add(item);
		    }
	    }

		/// <summary>
		/// Initializes a new instance of the <see cref="DestinationInfoCollection"/> class.
		/// </summary>
        public DestinationInfoCollection(DestinationInfoCollection items)
        {
            // Copies references only, so both collections hold the same DestinationInfo objects.
            this.AddRange(items);
        }

	    /// <summary>
	    /// Copies the elements of another <see cref="DestinationInfoCollection"/> to the end of the collection.
	    /// </summary>
	    public virtual void AddRange(DestinationInfoCollection items)
	    {
		    foreach (DestinationInfo item in items)
		    {
			    this.List.Add(item);
		    }
	    }

	    /// <summary>
	    /// Adds an instance of type DestinationInfo to the end of this CollectionBase.
	    /// </summary>
	    public virtual void Add(DestinationInfo value)
	    {
		    this.List.Add(value);
	    }

	    /// <summary>
	    /// Determines whether a specfic DestinationInfo value is in this CollectionBase.
	    /// </summary>
	    public virtual bool Contains(DestinationInfo value)
	    {
		    // Contains, IndexOf and Remove use the element's Equals, which is reference equality
		    // unless DestinationInfo overrides it.
		    return this.List.Contains(value);
	    }

	    /// <summary>
	    /// Retrieves the index of a specified DestinationInfo object in this CollectionBase.
	    /// </summary>
	    public virtual int IndexOf(DestinationInfo value) 
	    {
		    return this.List.IndexOf(value);
	    }

	    /// <summary>
	    /// Inserts an element into the CollectionBase at the specified index.
	    /// </summary>
	    public virtual void Insert(int index, DestinationInfo value) 
	    {
		    this.List.Insert(index, value);
	    }

	    /// <summary>
	    /// Gets or sets the DestinationInfo at the specified index in this CollectionBase.
	    /// </summary>
	    public virtual DestinationInfo this[int index]
	    {
		    get 
		    {
			    // The cast throws if the list holds an element of another type.
			    return (DestinationInfo) this.List[index];
		    }
		    set 
		    {
			    this.List[index] = value;
		    }
	    }
    	
	    /// <summary>
	    /// Removes the first occurrence of a specific DestinationInfo from this CollectionBase.
	    /// </summary>
	    public virtual void Remove(DestinationInfo value) 
	    {
		    this.List.Remove(value);
	    }

	    
	    /// <summary>
	    /// Returns an enumerator that can iterate through a collection.
	    /// </summary>
	    public virtual new Enumerator GetEnumerator() 
	    {
		    // Hides CollectionBase.GetEnumerator so that foreach gets a typed Current.
		    return new Enumerator(this);
	    }

	    /// <summary>
	    /// DestinationInfo Enumerator class.
	    /// </summary>
	    public class Enumerator : IEnumerator 
	    {
		    private IEnumerator wrapped;

		    /// <summary>
		    /// Initializes a new instance of the <see cref="DestinationInfoCollection.Enumerator"/> class.
		    /// </summary>
		    /// <param name="collection"></param>
		    public Enumerator(DestinationInfoCollection collection) 
		    {
			    // The cast to CollectionBase avoids calling the new GetEnumerator again, which
			    // would recurse forever.
			    this.wrapped = ((CollectionBase)collection).GetEnumerator();
		    }

		    /// <summary>
		    /// Gets the current element in the collection.
		    /// </summary>
		    public DestinationInfo Current 
		    {
			    get 
			    {
				    // Adding or removing items during enumeration makes MoveNext throw, as with
				    // the underlying list enumerator.
				    return (DestinationInfo) (this.wrapped.Current);
			    }
		    }

		    object IEnumerator.Current 
		    {
			    get 
			    {
				    return (this.wrapped.Current);
			    }
		    }

		    /// <summary>
		    /// Advances the enumerator to the next element of the collection.
		    /// </summary>
		    /// <returns>true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection</returns>
		    public bool MoveNext() 
		    {
			    return this.wrapped.MoveNext();
		    }

		    /// <summary>
		    /// Sets the enumerator to its initial position, which is before the first element in the collection
		    /// </summary>
		    public void Reset() 
		    {
			    this.wrapped.Reset();
		    }
	    }
    }
}
