/*
 * Tracks the windows it creates. CreateWindow only constructs and lists a window, leaving opening
 * to the window itself, while Close and CloseAll destroy windows and drop them from the list.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 窗口管理器 可以同时管理多个窗口
/// </summary>
public class WindowManager : Singleton<WindowManager> {
    /// <summary>存放当前窗口的数据脚本</summary>
    private List<WindowBase> windows = new List<WindowBase>();

    public T CreateWindow<T>() where T : WindowBase, new() {
        T window = new T();
        windows.Add(window);

        return window;
    }

    public void Close(WindowBase window) {
        window.Close();
        windows.Remove(window);
    }

    public void CloseAll() {
        // Each window's Close runs before the list is cleared.
        foreach (var item in windows) {
            item.Close();
        }
        windows.Clear();
    }
}
