using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 界面系统: the stack of UI layers under the UI root. A new layer or message box goes on top and
/// gets OnLoad; going back destroys it and sends OnRefresh to the layer that is on top again.
/// </summary>
public class UISystem : MonoBehaviour
{
    public enum Layer
    {
        Layer_Normal,
        Layer_MessageBox,
        Layer_MessageBox_High
    }

    public class LoadOperation
    {
        // Set by a layer's OnLoad while it still waits for data: the loading mask stays until the
        // layer calls OnLoadOK.
        public bool bInLoading;
        public bool bResetSprite = true;
    }

    private class Entry
    {
        public GameObject layer;
        public string path;
        public bool isMessageBox;
    }

    public delegate void OnCreate(GameObject layer);

    private static UISystem _instance;

    public GameObject uiRoot;
    public Camera uiCamera;
    private GameObject m_objLoading;
    private bool m_bControl;
    private readonly List<Entry> m_layers = new List<Entry>();

    public static UISystem Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject root = new GameObject("UIRoot");
                _instance = root.AddComponent<UISystem>();
                _instance.uiRoot = root;
                GameObject cam = new GameObject("Camera");
                cam.transform.parent = root.transform;
                _instance.uiCamera = cam.AddComponent<Camera>();
                _instance.m_objLoading = new GameObject("Loading");
                _instance.m_objLoading.transform.parent = root.transform;
                _instance.m_objLoading.SetActive(false);
            }
            return _instance;
        }
    }

    /// <summary>
    /// The layers from the bottom up.
    /// </summary>
    public List<GameObject> Layers
    {
        get { return m_layers.ConvertAll(e => e.layer); }
    }

    public GameObject Root
    {
        get { return m_layers.Count > 0 ? m_layers[0].layer : null; }
    }

    public GameObject Top
    {
        get { return m_layers.Count > 0 ? m_layers[m_layers.Count - 1].layer : null; }
    }

    public bool IsLoading
    {
        get { return m_objLoading.activeSelf; }
    }

    public bool IsControlled
    {
        get { return m_bControl; }
    }

    public void CreateLayer(string path)
    {
        CreateLayer(path, null);
    }

    public void CreateLayer(string path, OnCreate callback)
    {
        Push(path, false, callback);
    }

    public void CreateMessageBox(string path, OnCreate callback)
    {
        Push(path, true, callback);
    }

    public void CreateMessageBox(string path, OnCreate callback, Layer layer)
    {
        Push(path, true, callback);
    }

    public void CreateMessageBox(string path, Layer layer, OnCreate callback)
    {
        Push(path, true, callback);
    }

    private void Push(string path, bool isMessageBox, OnCreate callback)
    {
        ResourceSystem.Load("GUI/" + path, delegate(Object prefab)
        {
            GameObject layer = Instantiate(prefab) as GameObject;
            layer.name = Name(path);
            layer.transform.parent = uiRoot.transform;
            m_layers.Add(new Entry { layer = layer, path = path, isMessageBox = isMessageBox });
            LoadOperation op = new LoadOperation();
            layer.SendMessage("OnLoad", op, SendMessageOptions.DontRequireReceiver);
            if (op.bInLoading)
                ShowLoading(layer);
            if (callback != null)
                callback(layer);
        });
    }

    private static string Name(string path)
    {
        return path.Substring(path.LastIndexOf('/') + 1);
    }

    private int IndexOf(GameObject layer)
    {
        return m_layers.FindIndex(e => e.layer == layer);
    }

    private int IndexOf(string path)
    {
        return m_layers.FindLastIndex(e => e.path == path || e.layer.name == path);
    }

    /// <summary>
    /// Closes the layer and those above it; the layer below is on top again and gets OnRefresh.
    /// Answers that layer.
    /// </summary>
    public GameObject Backward(GameObject layer)
    {
        int index = IndexOf(layer);
        if (index < 0)
            return null;
        bool refresh = !m_layers[index].isMessageBox;
        PopTo(index);
        return Refresh(refresh);
    }

    /// <summary>
    /// Returns to the layer of that path, closing those above it; null when it is not open.
    /// </summary>
    public GameObject Backward(string path)
    {
        int index = IndexOf(path);
        if (index < 0)
            return null;
        if (index == m_layers.Count - 1)
            return Top;
        PopTo(index + 1);
        return Refresh(true);
    }

    public void BacktoRoot()
    {
        if (m_layers.Count > 1)
        {
            PopTo(1);
            Refresh(true);
        }
    }

    private void PopTo(int index)
    {
        while (m_layers.Count > index)
        {
            Entry top = m_layers[m_layers.Count - 1];
            m_layers.RemoveAt(m_layers.Count - 1);
            Destroy(top.layer);
        }
    }

    private GameObject Refresh(bool refresh)
    {
        GameObject top = Top;
        if (top != null && refresh)
            top.SendMessage("OnRefresh", new LoadOperation(), SendMessageOptions.DontRequireReceiver);
        return top;
    }

    /// <summary>
    /// Whether the top layer is the one of that path (or name).
    /// </summary>
    public bool InLayer(string path)
    {
        return m_layers.Count > 0 && IndexOf(path) == m_layers.Count - 1;
    }

    public bool IsRootLayer(string path)
    {
        return m_layers.Count > 0 && (m_layers[0].path == path || m_layers[0].layer.name == path);
    }

    public void ShowLoading()
    {
        m_objLoading.SetActive(true);
    }

    public void ShowLoading(GameObject layer)
    {
        ShowLoading();
    }

    public void HideLoading()
    {
        m_objLoading.SetActive(false);
    }

    public void OnLoadOK()
    {
        HideLoading();
    }

    public void OnLoadOK(GameObject layer)
    {
        HideLoading();
    }

    /// <summary>
    /// The tutorial takes the control of the screen (true) or gives it back (false).
    /// </summary>
    public void EnableControl(bool control)
    {
        m_bControl = control;
    }

    public void BroadcastMessage(string methodName)
    {
        uiRoot.BroadcastMessage(methodName, null, SendMessageOptions.DontRequireReceiver);
    }

    public new void BroadcastMessage(string methodName, object parameter)
    {
        uiRoot.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The tutorial's dialog, over every layer and outside the stack.
    /// </summary>
    public void CreateDialogGuideBox(string path, OnCreate callback)
    {
        ResourceSystem.Load("GUI/" + path, delegate(Object prefab)
        {
            GameObject dialog = Instantiate(prefab) as GameObject;
            dialog.name = Name(path);
            dialog.transform.parent = uiRoot.transform;
            if (callback != null)
                callback(dialog);
        });
    }

    public void DestroyGuideDialog(GameObject dialog)
    {
        if (dialog != null)
            Destroy(dialog);
    }
}
