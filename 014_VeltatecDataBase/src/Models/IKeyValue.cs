/*
 * Shape of a named entry: a Guid Id with a string Name and a string Value.
 */
using System;

namespace Veltatec.DataBase.Models
{
    public interface IKeyValue
    {
        Guid Id { get; set; }
        string Name { get; set; }
        string Value { get; set; }
    }
}
