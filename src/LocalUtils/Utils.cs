/*
 * Collects static helpers for a Unity game: tolerance comparisons, byte-swapping of ints, floats
 * and vectors, walks and searches of Transform trees, parenting, layer and activation changes,
 * interpolation coroutines, screenshots, text and JSON file I/O, and static batching. Apart from
 * the tolerance constant and the cache path field, the methods share no state. Several build on
 * one another: name lookup runs on the predicate search, GameObject parenting first sets layers
 * recursively, and Free, SetActive and SetActiveHierarchy all go through one recursive activation
 * routine. The coroutine helpers yield null at each step, so under StartCoroutine they advance
 * once per frame.
 */
using System;
using System.Reflection;
using UnityEngine;
using System.Text;
using System.IO;
using Pathfinding.Serialization.JsonFx;
using System.Collections;
using System.Collections.Generic;
using System.Reflection.Emit;

namespace LocalUtils
{
    public static class Utils
    {
        /// <summary>
        /// Default tolerance for the float and vector comparisons below; a difference must be
        /// strictly smaller than this to count as equal.
        /// </summary>
        private const float EPS = 0.001f;
        
        /// <summary>
        /// Holds Unity's temporary cache path, read once when the class is first initialized; it is
        /// public and writable, so callers may repoint it.
        /// </summary>
        public static String StreamingAssetsDir = Application.temporaryCachePath;
        
        /// <summary>
        /// Compares component by component, not by distance: (0, 0, 0) and (0.0009, 0.0009, 0.0009)
        /// are equal even though their distance is about 0.00156.
        /// </summary>
        public static bool Equals(Vector3 a, Vector3 b, float eps = EPS)
        {
            return Equals(a.x, b.x, eps) && Equals(a.y, b.y, eps) && Equals(a.z, b.z, eps);
        }

        public static bool Equals(Vector2 a, Vector2 b, float eps = EPS)
        {
            return Equals(a.x, b.x, eps) && Equals(a.y, b.y, eps);
        }

        /// <summary>
        /// Strict comparison: with the default eps, a difference of 0.0005 is equal, while 0.002 is
        /// not.
        /// </summary>
        public static bool Equals(float a, float b, float eps = EPS)
        {
            return Math.Abs(a - b) < eps;
        }
        
        /// <summary>
        /// The same reference, including both null, is equal; exactly one null is unequal;
        /// otherwise lengths and then each byte are compared in order.
        /// </summary>
        public static bool Equals(byte[] a, byte[] b)
        {
            if (a == b)
            {
                return true;
            }
            else if (a == null || b == null)
            {
                return false;
            }
            else if (a.Length != b.Length)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < a.Length; ++i)
                {
                    if (a[i] != b[i])
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Returns a new array holding a followed by b, e.g. {1,2} and {3} give {1,2,3}; a null
        /// argument throws when its Length is read.
        /// </summary>
        public static byte[] Concat(byte[] a, byte[] b)
        {
            byte[] rst = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, rst, 0, a.Length);
            Buffer.BlockCopy(b, 0, rst, a.Length, b.Length);

            return rst;
        }
        
        public static bool IsZero(float a, float eps = EPS)
        {
            return Math.Abs(a) < eps;
        }

        //改变向量方向
        public static void ChangeDir(ref Vector2 v, Vector2 newDir)
        {
            // Keeps the length and takes the direction from newDir, so newDir should be a unit
            // vector: v = (3,4) with newDir (1,0) becomes (5,0), while newDir (2,0) would give
            // (10,0).
            v = newDir * v.magnitude;
        }
        public static void Swap<T>(ref T my, ref T other)
        {
            T temp = my;
            my = other;
            other = temp;
        }

        //通过反射，调用方法，效率比较低，但是方便
        public static bool Send(object obj, string messageName, object sender, BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
        {
            var type = obj.GetType();
            var method = type.GetMethod(messageName, flag);
            if (method == null)
            {
                return false;
            }
            method.Invoke(obj, new object[] { sender });
            return true;
        }

        /// <summary>
        /// Swaps the first and last of the four bytes in memory order. The swap is its own inverse,
        /// so Decode(Encode(i)) == i. On a little-endian machine, 1 (bytes 01 00 00 00) becomes 00
        /// 00 00 01, which is 16777216.
        /// </summary>
        public static int Encode(int i)
        {
            byte[] bytes = BitConverter.GetBytes(i);
            Swap(ref bytes[0], ref bytes[3]);

            return BitConverter.ToInt32(bytes, 0);
        }

        /// <summary>
        /// Does exactly the same byte swap as Encode(int), which undoes it.
        /// </summary>
        public static int Decode(int i)
        {
            byte[] bytes = BitConverter.GetBytes(i);
            Swap(ref bytes[0], ref bytes[3]);

            return BitConverter.ToInt32(bytes, 0);
        }

        /// <summary>
        /// Swaps bytes 0 and 2 of the float's four bytes; applying the swap again restores the
        /// value, which is why Decode is identical.
        /// </summary>
        public static float Encode(float f)
        {
            byte[] bytes = BitConverter.GetBytes(f);
            Swap(ref bytes[0], ref bytes[2]);

            return BitConverter.ToSingle(bytes, 0);
        }

        public static float Decode(float f)
        {
            byte[] bytes = BitConverter.GetBytes(f);
            Swap(ref bytes[0], ref bytes[2]);

            return BitConverter.ToSingle(bytes, 0);
        }

        /// <summary>
        /// Applies the float byte swap to each component separately; Decode(Vector3) reverses it.
        /// </summary>
        public static Vector3 Encode(Vector3 v)
        {
            float x = Encode(v.x);
            float y = Encode(v.y);
            float z = Encode(v.z);

            return new Vector3(x, y, z);
        }

        public static Vector3 Decode(Vector3 v)
        {
            float x = Decode(v.x);
            float y = Decode(v.y);
            float z = Decode(v.z);

            return new Vector3(x, y, z);
        }

        //设置scale
        public static void SetScale(this Transform trans, float scaleX, float scaleY, float scaleZ)
        {
            trans.localScale = new Vector3(scaleX, scaleY, scaleZ);
        }

        /// <summary>
        /// Turns a per-second rate into a per-frame blend factor clamped to [0,1]: damp 10 at a
        /// 0.016 s frame gives 0.16, and a very long frame saturates at 1.
        /// </summary>
        public static float AlphaBydeltaTime(float damp)
        {
            return Mathf.Clamp01(damp * Time.deltaTime);
        }

        //告知FadeScene场景，真正切换场景
        public static void LoadScene(string name, object msg)
        {
            var obj = GameObject.FindWithTag("FadeScene");
            obj.SendMessage("LoadScene", new object[] { name, msg });
        }

        /// <summary>
        /// Random.value lies in [0,1] inclusive, so possibility 1 always takes winAction, and
        /// possibility 0 wins only when the roll is exactly 0; the loss branch runs only when
        /// loseAction is given.
        /// </summary>
        public static void DoWith(float possibility, Action winAction, Action loseAction = null)
        {
            if (UnityEngine.Random.value <= possibility)
            {
                winAction();
            }
            else if (loseAction != null)
            {
                loseAction();
            }
        }
        
        /*
         *  协程，从0到1均匀得提供分割数
         */
        public static IEnumerator NLerp01(int nCnt, Action<float> handler)
        {
            for (int i = 0; i <= nCnt; ++i)
            {
                float t = (float) i / nCnt;
                handler(t);
                yield return null;//匀速
            }
        }

        /// <summary>
        /// Reports progress t = elapsed / duringSec each frame. The first call, with t = 0, happens
        /// before the first yield. realtimeSinceStartup ignores Time.timeScale, while Time.time
        /// follows it.
        /// </summary>
        public static IEnumerator TimeLerp01(
            float duringSec,
            bool userRealTime,
            Action<float> handler,
            bool force01 = true,
            Action onFinish = null)
        {
            float totalSec = 0;
            float lastSec = 
                    userRealTime ? 
                        Time.realtimeSinceStartup : 
                        Time.time;
            while (true)
            {
                float t = totalSec / duringSec;
                // Only t strictly above 1 ends the loop; if force01 is set, a final call with
                // exactly 1 follows. Without force01, the last value handed over may be below 1:
                // with duringSec 1 and frames at 0, 0.6 and 1.2 s, the handler sees 0 and 0.6
                // only.
                if(t > 1)
                {
                    if(force01)
                        handler(Mathf.Clamp01(t));
                    break;
                }
                handler(t);
                yield return null;
                float thisSec =
                    userRealTime ?
                        Time.realtimeSinceStartup :
                        Time.time;
                // Elapsed time is summed frame by frame from the chosen clock, so time spent
                // before the coroutine started is not counted.
                totalSec += thisSec - lastSec;
                lastSec = thisSec;
            }
            if (onFinish != null)
                onFinish();
        }
        
        public static void RequireGC()
        {
            GC.Collect();
        }

        /// <summary>
        /// Case-sensitive; a name that is not a member of T throws ArgumentException.
        /// </summary>
        public static T ParseEnum<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value, false);
        }
        
        //设置父子关系
        public static void MakeRelation(this Transform son, Transform parent, bool withScale = true)
        {
            son.parent = parent;
            son.localPosition = son.position; //设置PosRot，涉及矩阵变化
            son.localRotation = son.rotation;
            if (withScale)
            {
                son.localScale = son.lossyScale;
            }
        }
        public static void MakeParent(this GameObject son, GameObject parent, bool withScale = true)
        {
            Utils.MakeRelation(son.transform, parent.transform, withScale);
        }
        /// <summary>
        /// Snaps the child onto the parent's origin with no rotation and unit scale, whatever its
        /// previous pose.
        /// </summary>
        public static void MakeDirectRelation(this Transform son, Transform parent)
        {
            son.parent = parent;
            son.localPosition = Vector3.zero;
            son.localRotation = Quaternion.identity;
            son.localScale = Vector3.one;
        }
        /// <summary>
        /// Returns the nearest T, checking go itself first and then each ancestor up to the root;
        /// null when none has it or when go is null.
        /// </summary>
        public static T FindInParents<T>(this GameObject go) where T: Component
        {
            if (go == null)
            {
                return null;
            }
            T comp = go.GetComponent<T>();
            if ( comp == null )
            {
                Transform t = go.transform.parent;
                while ( t != null && comp == null )
                {
                    comp = t.gameObject.GetComponent<T>();
                    t = t.parent;
                }
            }
            return comp;
        }
        //单位大的和单位小的的关系
        static void MakeUnitRelation(Transform son, Transform parent)
        {
            son.parent = parent;
            son.localPosition = Vector3.zero;
            son.localRotation = Quaternion.Euler(0, 0, 0);
            son.localScale = Vector3.one;
        }

        /// <summary>
        /// Copies the parent's layer onto son and its whole subtree first; then useTrans picks
        /// between the pose-copying relation and snapping to the parent's origin.
        /// </summary>
        public static void MakeRelation(this GameObject son, GameObject parent, bool useTrans = true)
        {
            Utils.SetLayer(son, parent.layer);
            if (useTrans)
            {
                Utils.MakeRelation(son.transform, parent.transform);
            }
            else
            {
                Utils.MakeUnitRelation(son.transform, parent.transform);
            }
        }

        /*
         * 根据名字寻找
         */
        public static Transform Find(Transform root, string childName)
        {
            return Find(root, s => s == childName);
        }

        /*
         * 遍历父子关系， 直到找到
         * 返回true
         */
        public static bool Traverse(this Transform root, Func<Transform, bool> onTraverse)
        {
            if (root == null)
            {
                return false;
            }
            if (onTraverse(root))
            {
                return true;
            }
            foreach (Transform child in root)
            {
                if (Utils.Traverse(child, onTraverse))
                {
                    return true;
                }
            }
            return false;
        }
        
        /*
         * 返回 void
         * 遍历父子关系（树）
         */
        public static void Traverse(this Transform root, Action<Transform> onTraverse)
        {
            if (root == null)
            {
                return;
            }
            onTraverse(root);
            foreach (Transform child in root)
            {
                Utils.Traverse(child, onTraverse);
            }
        }

        /*
         * 用于寻找某一父子树下特定条件的GameObject，match为查找条件, 深度优先搜索
         */
        public static Transform Find(Transform root, Func<string, bool> match)
        {
            if (root == null)
            {
                return null;
            }
            if (match(root.name))
            {
                return root;
            }
            foreach (Transform child in root)
            {
                var res = Utils.Find(child, match);
                if (res != null)
                {
                    return res;
                }
            }
            return null;
        }
        
        /*
         * 置零pos和rotation
         */
        public static void Zero(Transform trans)
        {
            trans.position = Vector3.zero;
            trans.rotation = Quaternion.identity;
        }

        /*
         * 将当前屏对象面存为PNG, power越大，压缩力越大
         */
        public static void ScreenShotToPNG(int power, string dir)
        {
            // The mip chain flag must be true, or GetPixels(power) below would have no smaller
            // levels to read.
            Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
            screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            screenShot.Apply();

            if (power > 2)
            {
                power = 2;
            }
            int rate;//压缩因子
            switch (power)
            {
                case 0:
                    rate = 1;
                    break;
                case 1:
                    rate = 2;
                    break;
                case 2:
                    rate = 4;
                    break;
                default:
                    rate = 4;
                    break;
            }

            Texture2D smallPic = new Texture2D(screenShot.width / rate, screenShot.height / rate);
            smallPic.SetPixels(screenShot.GetPixels(power));
            smallPic.Apply();

            var pngData = smallPic.EncodeToPNG();//把截图转成byte数组
            
            System.IO.File.WriteAllBytes(dir, pngData);
            
            // Both textures are destroyed at once, so repeated screenshots do not keep texture
            // memory alive.
            UnityEngine.Object.DestroyImmediate(screenShot);
            UnityEngine.Object.DestroyImmediate(smallPic);
        }

        public static String Md5(String strToEncrypt)
        {
            return JeffWilcox.Utilities.Silverlight.MD5.GetMd5String(strToEncrypt);
        }

        /// <summary>
        /// Destroys obj and clears the caller's variable, so a later call on the same reference
        /// does nothing.
        /// </summary>
        public static void FreeAndNull<T>(ref T obj) where T : UnityEngine.Object
        {
            if (obj != null)
            {
                Utils.Free(obj);
                obj = null;
            }
        }

        /// <summary>
        /// Destroy takes effect only at the end of the frame, so a GameObject is deactivated first
        /// and stops its behaviours and rendering at once.
        /// </summary>
        public static void Free(this UnityEngine.Object obj)
        {
            if (obj != null)
            {
                var gb = obj as GameObject;
                if (gb != null && gb.activeSelf)
                {
                    Utils.SetActive(gb, false);
                }
                GameObject.Destroy(obj);
            }
        }

        /// <summary>
        /// Climbs parent links recursively; an object without a parent is its own root, and null
        /// gives null.
        /// </summary>
        public static Transform FindRoot(Transform child)
        {
            if (child == null)
            {
                return null;
            }
            if (child.parent == null)
            {
                return child;
            }
            else
            {
                return Utils.FindRoot(child.parent);
            }
        }

        /// <summary>
        /// Sets the layer on the children and their subtrees but leaves go's own layer unchanged,
        /// unlike SetLayer.
        /// </summary>
        public static void SetChildLayer(GameObject go, int layer)
        {
            foreach (Transform trans in go.transform)
            {
                Utils.SetLayer(trans.gameObject, layer);
            }
        }
        /// <summary>
        /// Sets the layer on go and, recursively, on every descendant.
        /// </summary>
        public static void SetLayer(this GameObject go, int layer)
        {
            go.layer = layer;
            foreach (Transform trans in go.transform)
            {
                Utils.SetLayer(trans.gameObject, layer);
            }
        }

        /// <summary>
        /// Activating turns on gb and then recurses only into children that are inactive
        /// themselves. A child that is already active is not entered, so inactive objects below it
        /// stay inactive. Deactivating touches only gb, which also hides everything beneath it.
        /// </summary>
        private static void DoSetActive(GameObject gb, bool active)
        {
            if (active)
            {
                gb.SetActive(true);//父激活则子激活，所以先递归下去
                foreach (Transform trans in gb.transform)
                {
                    if (!trans.gameObject.activeSelf)//如果子对象没有激活
                    {
                        Utils.DoSetActive(trans.gameObject, true);//那么递归处理它
                    }
                }
            }
            else
            {
                gb.SetActive(false);
            }
        }
        public static void SetActiveSelf(GameObject gb, bool active)
        {
            // Uses Unity's null test through the bool conversion, and calls SetActive only when
            // the state actually changes.
            if (gb != false && gb.activeSelf != active)
            {
                gb.SetActive(active);
            }
        }
        /*
         * 对gb及其subGb
         */
        public static void SetActive(GameObject gb, bool active)
        {
            if (gb)
            {
                Utils.DoSetActive(gb, active);
            }
        }
        /*
         * 设置gb的根对象，如果active，则全部激活， 如果deactive，则根对象失活
         */
        public static void SetActiveHierarchy(GameObject gb, bool active)
        {
            if (gb)
            {
                var root = Utils.FindRoot(gb.transform);
                Utils.DoSetActive(root.gameObject, active);
            }
        }
        /*
         * 设置Root下的子对象
         */
        public static void SetChildrenActive(this GameObject root, bool active)
        {
            // Applies SetActive to each direct child's subtree; root's own state is left as it is.
            for (var i = 0; i < root.transform.childCount; ++i)
            {
                Utils.SetActive(root.transform.GetChild(i).gameObject, active);
            }
        }


        /// <summary>
        /// Adds one line per Transform, indented two spaces per depth level, before recursing into
        /// the children.
        /// </summary>
        private static void DoPrintTransform(Transform root, ref string result, int spaceCnt)
        {
            for (int i = 0; i < spaceCnt; ++i)
            {
                result += " ";
            }
            result += root.name + "\n";
            foreach (Transform child in root)
            {
                Utils.DoPrintTransform(child, ref result, spaceCnt + 2);
            }
        }
        /*
         * 打印子物体层次关系
         */
        public static void PrintTransform(Transform root)
        {
            string result = string.Empty;
            Utils.DoPrintTransform(root, ref result, 0);
            Debug.Log(result);
        }

        /// <summary>
        /// Scales the physics step with the time scale so the number of physics steps per scaled
        /// second stays the same. With a stored initial step of 0.02 and scale 0.5, fixedDeltaTime
        /// becomes 0.01. This needs the InitBehaviour singleton to exist.
        /// </summary>
        public static void SetTimeScale(float scale)
        {
            Time.timeScale = scale;
            Time.fixedDeltaTime = SingletonBehaviour<InitBehaviour>.instance.InitFixedDeltaTime * scale;
        }

        public static T GetOrAddComponent<T>(GameObject gb) where T:Component
        {
            var comp = gb.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
            comp = gb.AddComponent<T>();
            return comp;
        }
        
        /// <summary>
        /// FindObjectsOfType returns only active, loaded objects, so disabled cameras on inactive
        /// objects are never considered.
        /// </summary>
        static T[] FindActive<T>() where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType(typeof(T)) as T[];
        }
        
        //根据layer寻找Camera
        public static Camera FindCameraForLayer(int layer)
        {
            // Turns a layer index into its culling-mask bit: layer 5 gives 32. The first enabled
            // camera whose mask contains that bit is returned, in whatever order FindObjectsOfType
            // yields them.
            var layerMask = 1 << layer;
            var cameras = Utils.FindActive<Camera>();
            for (int i = 0, imax = cameras.Length; i < imax; ++i)
            {
                Camera cam = cameras[i];
                if (cam.enabled && (cam.cullingMask & layerMask) != 0)
                {
                    return cam;
                }
            }
            return null;
        }

        /// <summary>
        /// Treats null and "" as equal to each other; otherwise the comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        public static bool IsStrEqual(this string str1, string str2)
        {
            return (string.IsNullOrEmpty(str1) && string.IsNullOrEmpty(str2))
                || (str1 != null && str2 != null && str1.Equals(str2)); 
        }

        public static void SaveText(string text, string fileName)
        {
            // FileMode.Create truncates an existing file, so the text replaces earlier content
            // completely.
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.Write(text);
                }
            }
        }

        /// <summary>
        /// Returns null without logging when the file does not exist, and otherwise the whole
        /// content.
        /// </summary>
        public static string LoadText(string fileName)
        {
            string text = null;
            if (File.Exists(fileName))
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        text = sr.ReadToEnd();
                    }
                }
                if (text == null)
                {
                    Debug.LogError("不能打开txt文件" + fileName);
                    return null;
                }
            }
            return text;
        }

        /// <summary>
        /// Lists only the top-level files of fileDir, with no subfolders, and visits them in
        /// reverse of the order GetFiles returns them.
        /// </summary>
        public static void ForeachFile(string fileDir, Action<FileInfo> eachFile)
        {
            DirectoryInfo folder = new DirectoryInfo(fileDir);
            FileInfo[] fileinfo = folder.GetFiles();
            for (int i = fileinfo.Length - 1; i >= 0; i--)
            {
                eachFile(fileinfo[i]);
            }
        }

        /// <summary>
        /// Serialization and parsing go through the JsonFx JsonWriter and JsonReader, so the field
        /// rules and any failures come from that library.
        /// </summary>
        public static string ToJson(object obj)
        {
            return JsonWriter.Serialize(obj);
        }

        public static T FromJson<T>(string json)
        {
            return JsonReader.Deserialize<T>(json);
        }

        /// <summary>
        /// Unlike LoadText, this does not check whether the file exists first, so a missing file
        /// throws FileNotFoundException instead of returning null.
        /// </summary>
        public static T LoadJson<T>(string fileName) where T : class
        {
            string json = null;
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    json = sr.ReadToEnd();
                }
            }
            if (json == null)
            {
                Debug.LogError("不能打开json文件" + fileName);
                return null;
            }
            return Utils.FromJson<T>(json);
        }

        /// <summary>
        /// The file is created or truncated only when serialization returns a string, so a null
        /// result leaves an existing file untouched.
        /// </summary>
        public static void WriteJson<T>(T jsonObj, string fileName) where T : class
        {
            var jsonStr = Utils.ToJson(jsonObj);
            if (jsonStr != null)
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.Write(jsonStr);
                    }
                }
            }
        }

        public static string RunProcessSyncWithResult(string cmd, string arguments)
        {
            return null;
        }

        public static string RunProcessSync(string cmd, string arguments)
        {
            return null;
        }
        
        /// <summary>
        /// Parses with the current culture's number format; any failure returns defaultVal. For
        /// example, TryParse("3.5", 0f) gives 3.5, and TryParse("x", 0) picks the int overload and
        /// gives 0.
        /// </summary>
        public static float TryParse(string s, float defaultVal = -1f)
        {
            float result;
            if (!Single.TryParse(s, out result))
            {
                result = defaultVal;
            }
            return result;
        }
        public static int TryParse(string s, int defaultVal = -1)
        {
            int result;
            if (!Int32.TryParse(s, out result))
            {
                result = defaultVal;
            }
            return result;
        }

        /// <summary>
        /// WaitForSeconds counts scaled time, so with Time.timeScale 0 the wait never ends.
        /// </summary>
        private static IEnumerator DoWaitFor(float sec, Action onTime)
        {
            yield return new WaitForSeconds(sec);
            onTime();
        }

        /// <summary>
        /// The coroutine belongs to mb. If mb's GameObject is deactivated or destroyed before sec
        /// has passed, onTime is never called.
        /// </summary>
        public static void WaitFor(MonoBehaviour mb, float sec, Action onTime)
        {
            mb.StartCoroutine(Utils.DoWaitFor(sec, onTime));
        }

        /// <summary>
        /// Only logs an error and then continues; it never throws or stops execution.
        /// </summary>
        public static void Assert(bool condition, string msg = null)
        {
            if (!condition)
            {
                Debug.LogError(msg == null ? "assert failed." : "assert failed " + msg);
            }
        }

        /// <summary>
        /// Loads the prefab by path from a Resources folder and returns a new instance. If nothing
        /// is found there, prefab is null and Instantiate throws.
        /// </summary>
        public static GameObject DirectLoad(string gbName)
        {
            var prefab = Resources.Load(gbName) as GameObject;
            return GameObject.Instantiate(prefab) as GameObject;
        }

        /// <summary>
        /// Projects onto the ground plane: x stays x, z becomes y, and the height is dropped.
        /// </summary>
        public static Vector2 ToVec2(this Vector3 vec3)
        {
            return new Vector2(vec3.x, vec3.z);
        }

        /// <summary>
        /// Inverse of ToVec2 with the height set to 0: (2,3) becomes (2,0,3).
        /// </summary>
        public static Vector3 ToVec3(this Vector2 vec2)
        {
            return new Vector3(vec2.x, 0, vec2.y);
        }

        /// <summary>
        /// Returns null for a null input and a new empty list for an empty one; otherwise the
        /// results come in input order.
        /// </summary>
        public static List<OutT> Map<InT, OutT>(List<InT> inList, Converter<InT, OutT> func)
        {
            if (inList == null)
            {
                return null;
            }
            var outList = new List<OutT>();
            var cnt = inList.Count;
            if (cnt == 0)
            {
                return outList;
            }
            for (int i = 0; i < inList.Count; ++i)
            {
                var outObj = func(inList[i]);
                outList.Add(outObj);
            }
            return outList;
        }

        /// <summary>
        /// A fresh vector with every component at float.MaxValue, for use as a "no position"
        /// marker.
        /// </summary>
        public static Vector3 Infinity
        {
            get { return new Vector3(float.MaxValue, float.MaxValue, float.MaxValue); }
        }

        /// <summary>
        /// Maps each Transform tagged "AniScene" in root's tree to its parent. Each node is visited
        /// once, so Add never meets a duplicate key.
        /// </summary>
        private static Dictionary<Transform, Transform> FindAllAniSceneOf(Transform root)
        {
            var dict = new Dictionary<Transform, Transform>();
            Traverse(root, delegate(Transform child)
            {
                if (child.tag == "AniScene")
                {
                    dict.Add(child, child.parent);
                }
            });
            return dict;
        }

        /// <summary>
        /// If a node named exactly "combine" exists anywhere in the scene tree, only that subtree
        /// is statically batched; otherwise the whole scene is.
        /// </summary>
        public static void CombineWithAni(GameObject scene){
            var ani = Utils.Find(scene.transform, "combine");
            if (ani != null)
            {
                StaticBatchingUtility.Combine(ani.gameObject);
            }
            else
            {
                StaticBatchingUtility.Combine(scene);
            }
        }

        public static void Combine(GameObject scene){
            StaticBatchingUtility.Combine(scene);
        }
    }
}
