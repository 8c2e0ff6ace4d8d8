/*
 * Remembers a form's normal-state bounds and window state in a per-user registry key and restores
 * them when the form loads. Setting ParentForm hooks the form's Load, Move, Resize, VisibleChanged
 * and Closing events, so the component must exist before the form's Load fires. Move and Resize
 * copy the bounds only while the form is in the Normal state, so the saved size is the restore
 * size even when the form closes maximized. Saving happens both when visibility changes and on
 * closing. The two events let callers store and read extra values in the same key.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.ComponentModel;
using Drawing = System.Drawing;

namespace Calsaria.Support.Forms
{

public class PersistWindowState : System.ComponentModel.Component
{
    #region private fields

    private System.Windows.Forms.Form _parentForm;
    private System.String _registryPath;
    private System.Drawing.Rectangle _normal;
    /// <summary>
    /// Set only in OnMove; SaveToRegistry writes this value.
    /// </summary>
    private FormWindowState m_windowState;
    private bool _allowSaveMinimized;
    private bool _positionOnly;
    #endregion

    #region public delegete

    public delegate void WindowStateDelegate(object sender, Microsoft.Win32.RegistryKey key);

    public event WindowStateDelegate LoadStateEvent = delegate { return; }; //Occurs when window is loaded

    public event WindowStateDelegate SaveStateEvent = delegate { return; }; //Occurs when window is closed

    #endregion
    #region public members

    /// <summary>
    /// With positionOnly set, loading restores only the location and leaves size and window state
    /// as designed.
    /// </summary>
    public PersistWindowState(System.String registryPath, System.Windows.Forms.Form parent,bool positionOnly)
    {
        RegistryPath = registryPath;
        ParentForm = parent;
        _positionOnly = positionOnly;
    }
    #endregion
    #region properties

    public System.Windows.Forms.Form ParentForm
    {
        set
        {
            _parentForm = value;
            _parentForm.Closing += new System.ComponentModel.CancelEventHandler(OnClosing);
            _parentForm.VisibleChanged += new EventHandler(OnVisibleChanged);
            _parentForm.Resize += new System.EventHandler(OnResize);
            _parentForm.Move += new EventHandler(OnMove);
            _parentForm.Load += new EventHandler(OnLoad);
            // Seeds the bounds from the form's current location and size, so a save before any
            // Move or Resize still writes real values.
            _normal = new System.Drawing.Rectangle(_parentForm.Location, _parentForm.Size);

        }

        get
        {
            return _parentForm;
        }
    }

    public string RegistryPath
    {
        get
        {
            return _registryPath;
        }

        set
        {
            _registryPath = value;
        }
    }

    public bool AllowSaveMinimized
    {
        set
        {_allowSaveMinimized = value; }
    }
    #endregion


    #region event handlers

    private void OnResize(object sender, System.EventArgs e)
    {
        if (_parentForm.WindowState == FormWindowState.Normal)
        {
            _normal = new System.Drawing.Rectangle(_parentForm.Location, _parentForm.Size);
        }
    }

    private void OnMove(object sender, System.EventArgs e)
    {
        if (_parentForm.WindowState == FormWindowState.Normal)
        {
            _normal = new System.Drawing.Rectangle(_parentForm.Location, _parentForm.Size);
        }
        m_windowState = _parentForm.WindowState;
    }

    private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        SaveToRegistry();
    }

    private void OnVisibleChanged(object sender, EventArgs e)
    {
        SaveToRegistry();
    }

    private void SaveToRegistry()
    {
        RegistryKey key = Registry.CurrentUser.CreateSubKey(_registryPath);
        key.SetValue("Left", _normal.X);
        key.SetValue("Top", _normal.Y);
        key.SetValue("Width", _normal.Width);
        key.SetValue("Height", _normal.Height);
        // A minimized state is written as Normal unless AllowSaveMinimized is set, so the next
        // start does not open the form minimized; the value kept in memory changes too.
        if (!_allowSaveMinimized && m_windowState == FormWindowState.Minimized)
            m_windowState = FormWindowState.Normal;
        key.SetValue("WindowState", (int) m_windowState);
        if (SaveStateEvent != null)
            SaveStateEvent(this, key);
        key.Close();
    }


    /// <summary>
    /// Returns true of all minium Percentage of a reactangel is on screen
    /// </summary>
    /// <param name="RecLocation"></param>
    /// <param name="RecSize"></param>
    /// <param name="MinPercentOnScreen">0-1</param>
    /// <returns></returns>
    private Boolean IsOnScreen(Drawing.Point RecLocation, Drawing.Size RecSize, Double MinPercentOnScreen = 0.2)
    {
        // émpirische 20 % 
        Double totalArea = 0;
        // Adds up the overlap between the rectangle and each screen's working area and compares
        // the total with the given share of the rectangle's area. Example: a 600×400 form has area
        // 240000, so at 0.2 at least 48000 pixels must be on screen; a visible 100×400 strip
        // (40000) fails.
        Drawing.Rectangle rect = new Drawing.Rectangle(RecLocation, RecSize);
        foreach (Screen s in Screen.AllScreens)
        {
            Drawing.Rectangle interSection = Drawing.Rectangle.Intersect(rect, s.WorkingArea);
            if (!((interSection.Width == 0) & (interSection.Height == 0)))
            {
                totalArea += (interSection.Width * interSection.Height);
            }
        }
        return totalArea >= (rect.Width * rect.Height) * MinPercentOnScreen;
    }

    private void OnLoad(object sender, System.EventArgs e)
    {
        // OpenSubKey returns null when nothing has been saved yet; the form then keeps its
        // designed bounds and LoadStateEvent is not raised.
        var key = Registry.CurrentUser.OpenSubKey(_registryPath);
        if (key != null)
        {
            // Each missing value falls back to the form's current one. Stored values are cast
            // straight to int, which matches how SaveToRegistry wrote them.
            int left=(int)key.GetValue("Left", _parentForm.Left);
            int top = (int)key.GetValue("Top", _parentForm.Top);
            int width = (int)key.GetValue("Width", _parentForm.Width);
            int height = (int)key.GetValue("Height", _parentForm.Height);
            FormWindowState windowState = (FormWindowState)key.GetValue("WindowState", (int)_parentForm.WindowState);
            _parentForm.Location = new Drawing.Point(left, top);
            if (!_positionOnly)
            {
                _parentForm.Size = new Drawing.Size(width, height);
                _parentForm.WindowState = windowState;
            }
            // These hereby test if default form is not off screen
            if (!IsOnScreen(_parentForm.Location, _parentForm.Size, 0.2))
            {
                // When less than 20% of the restored rectangle is visible, the form moves to the
                // top-left corner and gets a fixed 600×400 size, even in position-only mode.
                _parentForm.Location = new Drawing.Point(0, 0);
                _parentForm.Size = new Drawing.Size(600, 400);
            }
            if (LoadStateEvent != null)
                LoadStateEvent(this, key);
            key.Close();
        }
    }
        #endregion

    }
}
