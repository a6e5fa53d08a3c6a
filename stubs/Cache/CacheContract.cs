// Stand-in for the client framework's cache core (AMF.Cache): the contract that the cache tables
// (filled from the trading-server stand-in) offer to the grid controllers and to the menu code.
using System;
using System.Collections.Generic;

namespace AMF.Cache
{
    /// <summary>A table that can be reloaded from the server.</summary>
    public interface ICacheInfo
    {
        void RefreshFromServer();
    }

    /// <summary>A cache record; an empty record (missing key) answers IsNull() true.</summary>
    public interface ICacheItem
    {
        bool IsNull();
    }

    /// <summary>What a controller needs of a cache table: its rows, and word when they change.</summary>
    public interface ICacheTable<T> : ICacheInfo
    {
        List<T> GetAll();
        T Find(Predicate<T> match);
        List<T> FindAll(Predicate<T> match);
        event EventHandler Changed;
    }
}
