/*
 * Declares delegate types for string callbacks and for mapping any object to an image or a color.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Text
{
    public delegate void StringCallback(String value);
    public delegate Image ObjectToImageFunc(Object obj);
    public delegate Color ObjectToColorFunc(Object obj);
}
