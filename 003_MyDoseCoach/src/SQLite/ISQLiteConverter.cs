/*
 * Converts values between a property's type and its stored column form.
 */
using System;

namespace SQLite
{
    public interface ISQLiteConverter
    {
        object ToPropertyType(object columnValue, Type propertyType);
        object ToColumnType(object propertyValue);
    }
}
