using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using Veltatec.DataBase.Models;

namespace Veltatec.DataBase.Services {
  /// <summary>
  /// Base class for key value updates
  /// </summary>
  [SuppressMessage("Design", "CA1031:Не перехватывать исключения общих типов", Justification = "Any exceptions is suppressed")]
  public class KeyValueService<Table> : TableService where Table : IKeyValue {

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="dbService">Database service</param>
    /// <param name="db">Database</param>
    /// <param name="culture">Culture</param>
    public KeyValueService(IDbService dbService, NPoco.Database db, CultureInfo culture) : base(dbService, db, culture) {

    }

    #region option helper functions

    /// <summary>
    /// Select options into a data structure
    /// </summary>
    /// <param name="data">Data structure to update</param>
    /// <param name="prefix">Options prefix</param>
    public void SelectOptionsWithPrefix<TData>(TData data, string prefix) {
      // Maps each option row onto the property named after the part that follows the prefix; with
      // prefix "web", the row "webPort" sets Port.
      var typeData = typeof(TData);
      var l = prefix.Length;
      foreach (var option in SelectOptionsWithPrefix(prefix)) {
        // Rows such as "name#00003" match no property and are skipped.
        var prop = typeData.GetProperty(option.Name.Substring(l)) ;
        if (prop != null) {
          var converter = TypeDescriptor.GetConverter(prop.PropertyType);
          try {
            // A value that cannot be converted is ignored, and the property keeps the value it had
            // before.
            prop.SetValue(data, converter.ConvertFromString(null, Culture, option.Value));
          } catch (Exception) {
            continue;
          }
        }
      }
    }

    /// <summary>
    /// Select options as a stream
    /// </summary>
    public IEnumerable<Table> SelectOptionsWithPrefix(string prefix) {
      // Characters such as _ and % in the prefix act as LIKE wildcards, so the match can take in
      // more rows than the exact prefix.
      return Db.Fetch<Table>("WHERE name LIKE @0 ORDER BY name", prefix + "%");
    }

    /// <summary>
    /// Update a single option with prefix within the options table
    /// </summary>
    /// <param name="prefix">Prefix</param>
    /// <param name="name">Option name</param>
    /// <param name="value">Option value</param>
    public void UpdateSingleOptionsWithPrefix<TValue>(string prefix, string name, TValue value) {
      string uname = prefix + name;
      var option = Db.FirstOrDefault<Table>("WHERE name = @0", uname);
      string sValue;
      var converter = TypeDescriptor.GetConverter(typeof(TValue));
      try {
        // The value is formatted with the fixed culture so that the select methods can read it
        // back.
        sValue = converter.ConvertToString(null, Culture, value);
      } catch(ArgumentException) {
        sValue = "";
      }
      // Creates the row on first write and updates it after that; the name is treated as unique.
      if (option == null) {
        Db.Insert(CreateInstance(uname, sValue));
        return;
      }
      option.Value  = sValue;
      Db.Update(option);

    }

    /// <summary>
    /// Select a single option with prefix within the options table
    /// </summary>
    /// <param name="prefix">Prefix</param>
    /// <param name="name">Option name</param>
    /// <param name="defaultValue">Default value</param>
    public TValue SelectSingleOptionsWithPrefix<TValue>(string prefix, string name, TValue defaultValue) {
      string uname = prefix + name;
      var option = Db.FirstOrDefault<Table>("WHERE name = @0", uname);
      // A missing row, or a row holding only whitespace, returns defaultValue without parsing.
      if (option == null || string.IsNullOrWhiteSpace(option.Value))
        return defaultValue;
      var converter = TypeDescriptor.GetConverter(typeof(TValue));
      try {
        return (TValue)converter.ConvertFromString(null, Culture, option.Value);
      } catch(FormatException) {
      } catch(ArgumentException) {
      }
      // Only FormatException and ArgumentException fall back to the default; any other conversion
      // error is thrown to the caller.
      return defaultValue;
    }

    /// <summary>
    /// Delete set of options with prefix specified by name of by index within the options table
    /// </summary>
    /// <param name="prefix">Prefix</param>
    /// <param name="name">Option name</param>
    public void DeleteSingleOptionsWithPrefix(string prefix, string name) {
      var uname = prefix + name;
      Db.Delete<Table>("WHERE name = @0", uname);
    }

    /// <summary>
    /// Delete set of options with prefix specified by name of by index within the options table
    /// </summary>
    /// <param name="index">Index of instance</param>
    /// <param name="prefix">Prefix</param>
    /// <param name="name">Option name</param>
    public void DeleteSingleOptionsWithPrefix(int index, string prefix, string name) {
      // D5 pads the index to five digits, so index 7 becomes "name#00007" and the names sort in
      // index order.
      DeleteSingleOptionsWithPrefix(prefix, $"{name}#{index:D5}");
    }

    /// <summary>
    /// Delete set of options with prefix specified by name 
    /// </summary>
    /// <param name="prefix">Prefix</param>
    /// <param name="name">Option name</param>
    public void DeleteOptionsWithPrefix(string prefix, string name) {
      // The trailing % also removes options whose names merely begin with this name.
      var uname = prefix + name + "%";
      Db.Delete<Table>("WHERE name LIKE @0", uname);
    }

    /// <summary>
    /// Update a single option with prefix within the options table
    /// </summary>
    /// <param name="index">Index of instance</param>
    /// <param name="prefix">Prefix</param>
    /// <param name="name">Option name</param>
    /// <param name="value">Option value</param>
    public void UpdateSingleOptionsWithPrefix<TValue>(int index, string prefix, string name, TValue value) {
      UpdateSingleOptionsWithPrefix(prefix, $"{name}#{index:D5}", value);
    }

    /// <summary>
    /// Update options from object
    /// </summary>
    /// <param name="data">Data structure from what to take values </param>
    /// <param name="prefix">Options prefix</param>
    public void UpdateOptionsWithPrefix<TData>(TData data, string prefix) {
      var typeData = typeof(TData);
      var options = Db.Fetch<Table>("WHERE name LIKE @0 ORDER BY name", prefix + "%");
      foreach (var prop in typeData.GetProperties()) {
        // Collections cannot be converted to a single string and are left out; string counts as
        // IEnumerable, so it is let back in.
        if (!typeof(System.Collections.IEnumerable).IsAssignableFrom(prop.PropertyType) // lists may not be processed
          || prop.PropertyType == typeof(string)) { // except for strings
          var uname = prefix + prop.Name;
          var option = options.Find(x => x.Name == uname);
          string sValue;
          var converter = TypeDescriptor.GetConverter(prop.PropertyType);
          try {
            // A null property is stored as an empty string.
            sValue = converter.ConvertToString(null, Culture, prop.GetValue(data) ?? "");
          } catch (ArgumentException) {
            sValue = "";
          }
          if (option == null) {
            // This inserts a row of the service's own Table type.
            Db.Insert(CreateInstance(uname, sValue));
            continue;
          }
          option.Value  = sValue;
          Db.Update(option);
        }
      }
    }

    /// <summary>
    /// Select string list  with prefix by name
    /// </summary>
    /// <param name="data">Data structure</param>
    /// <param name="prefix">Option prefix</param>
    /// <param name="parseFunc">From string function for tier type</param>
    public void SelectOptionsListWithPrefix<TData>(ICollection<TData> data, string prefix, Func<string, TData> parseFunc) {
      foreach (var option in SelectOptionsWithPrefix(prefix + "#")) {
        data.Add(parseFunc.Invoke(option.Value));
      }
    }

    /// <summary>
    /// Update option list with prefix within the options table
    /// </summary>
    /// <param name="data">Data collection</param>
    /// <param name="prefix">Option prefix</param>
    /// <param name="toStringFunc">To string function for tier type</param>
    public void UpdateOptionsListWithPrefix<TData>(IEnumerable<TData> data, string prefix, Func<TData, string> toStringFunc) {
      // Every list item of the prefix is deleted first, so shorter lists leave no stale entries
      // behind.
      Db.Delete<Table>("WHERE name LIKE @0", prefix + "#%");
      var i = 0;
      foreach (var d in data) {
        // Items are written in enumeration order and numbered from 0, which keeps their order when
        // read back by name.
        Db.Insert(CreateInstance(string.Format("{0}#{1:D5}", prefix, i++), toStringFunc.Invoke(d)));
      }
    }

    private Table CreateInstance(string name, string val) {
      // Table needs a constructor that takes (Guid, string, string), or this call throws at run
      // time.
      return (Table)Activator.CreateInstance(typeof(Table), Guid.NewGuid(), name, val);
    }

    #endregion

  }

}
