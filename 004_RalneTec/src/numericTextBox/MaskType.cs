/*
 * Three members with implicit values 0 to 2; default(MaskType) is Any.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace numericTextBox
{
    public enum MaskType
    {
        Any,
        Integer,
        Decimal
    }
}
