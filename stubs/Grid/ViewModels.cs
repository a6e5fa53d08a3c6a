// Stand-in for the client framework's grid library (AMF.BizControlWF.GridControls): the view models
// that wrap cache records for the grids and trees, and the sort delegate the controllers use.
// The controllers in CacheControllers.cs fill them (CacheItem, Detail, Groupkey) and call SetValue.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AMF.BizControlWF.GridControls
{
    /// <summary>
    /// Answer of a sort function: Less puts the first row before the second, Greater after it.
    /// </summary>
    public enum SortResult
    {
        Less = -1,
        Equal = 0,
        Greater = 1
    }

    /// <summary>
    /// Compares two rows for the controllers' sort.
    /// </summary>
    public delegate SortResult SortFunc<T>(T param1, T param2);

    /// <summary>
    /// One grid row over one cache record.
    /// </summary>
    public abstract class CacheViewModel<T>
    {
        /// <summary>
        /// The cache record the row shows; set by the controller.
        /// </summary>
        [Browsable(false)]
        public T CacheItem { get; set; }

        /// <summary>
        /// Called by the controller after CacheItem is set and on each rebuild.
        /// </summary>
        public virtual void SetValue()
        {
        }
    }

    /// <summary>
    /// One grid row over a group of cache records (those with the same group key).
    /// </summary>
    public abstract class CacheGroupViewModel<T>
    {
        private List<T> _detail = new List<T>();

        /// <summary>
        /// The key the controller grouped the records by.
        /// </summary>
        [Browsable(false)]
        public string Groupkey { get; set; }

        /// <summary>
        /// The records of the group, in the controller's order; set by the controller.
        /// </summary>
        [Browsable(false)]
        public List<T> Detail
        {
            get { return _detail; }
            set { _detail = value ?? new List<T>(); }
        }

        /// <summary>
        /// Called by the controller after Detail is set, to compute the group's values.
        /// </summary>
        public virtual void SetValue()
        {
        }
    }

    /// <summary>
    /// A row of an equity tree: its own key and the key of its parent row.
    /// </summary>
    public interface ITreeModelForEquity
    {
        string PrimaryKey { get; }

        string ParentKey { get; }

        string Groupkey { get; set; }
    }

    /// <summary>
    /// A child row of an equity tree over one cache record; its parent is the group row whose
    /// PrimaryKey is this row's Groupkey.
    /// </summary>
    public abstract class CacheTreeModelForEquity<T> : ITreeModelForEquity
    {
        [Browsable(false)]
        public T CacheItem { get; set; }

        [Browsable(false)]
        public string Groupkey { get; set; }

        [Browsable(false)]
        public abstract string PrimaryKey { get; }

        [Browsable(false)]
        public abstract string ParentKey { get; }

        public virtual void setDefaultValue()
        {
        }

        public virtual void SetValue()
        {
        }
    }

    /// <summary>
    /// A group row of an equity tree over the records that share one group key.
    /// </summary>
    public abstract class CacheTreeGroupModelForEquity<T> : ITreeModelForEquity
    {
        private List<T> _detail = new List<T>();

        [Browsable(false)]
        public string Groupkey { get; set; }

        [Browsable(false)]
        public List<T> Detail
        {
            get { return _detail; }
            set { _detail = value ?? new List<T>(); }
        }

        [Browsable(false)]
        public abstract string PrimaryKey { get; }

        [Browsable(false)]
        public abstract string ParentKey { get; }

        /// <summary>
        /// Called by the controller after Detail is set, before SetValue.
        /// </summary>
        public virtual void setDefaultValue()
        {
        }

        public virtual void SetValue()
        {
        }
    }
}
