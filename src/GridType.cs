/*
 * Defines two grid layouts: one built by rows and one built by columns.
 */
using Vuforia;


public enum GridType
{
    RowBased,
    ColumnBased
}
