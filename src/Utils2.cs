using UnityEngine;

/// <summary>
/// Collects components of type T, either under parent or across the whole scene, optionally
/// filtered by exact name or by name prefix.
/// </summary>
public class Utils2<T> where T : Component
{

    // -------- TROVA UN OGGETTO DI TIPO T nel nome DENTRO CUI STANNO

    public static T[] findObject(string name, Transform parent, bool includeInactive, bool startsWith)
    {

        int k;
        int cont = 0;
        Object[] objs;
        Component[] components;

        T[] tsRet;


        //se c'è un parent
        if (parent != null)
        {
            //prende il primo che si incontra
            components = parent.GetComponentsInChildren(typeof(T), includeInactive);
            // The parent's own component, when it has one, comes first and is left out.
            int first = 0;
            if (components.Length > 0 && components[0].transform == parent)
                first = 1;

            //se c'è un nome preciso
            if (name != null)
            {

                // The counting pass and the filling pass must keep the same start and filter, or
                // the array size and the writes fall out of step.
                for (k = first; k < components.Length; k++)
                {
                    if (startsWith == false)
                    {
                        if (components[k].transform.name == name)
                            cont++;
                    }
                    else
                    {
                        // IndexOf returning 0 means the transform name starts with name.
                        if (components[k].transform.name.IndexOf(name) == 0)
                            cont++;
                    }
                }

                tsRet = new T[cont]; //salta il primo solo se è del parent
                cont = 0;
                for (k = first; k < components.Length; k++)
                {
                    if (startsWith == false)
                    {
                        if (components[k].transform.name == name)
                        {
                            tsRet[cont++] = (T)components[k];
                        }
                    }
                    else
                    {
                        if (components[k].transform.name.IndexOf(name) == 0)
                        {
                            tsRet[cont++] = (T)components[k];
                        }
                    }
                }
            }
            else
            {
                tsRet = new T[components.Length - first]; //salta il primo solo se è del parent
                for (k = first; k < components.Length; k++)
                {
                    tsRet[k - first] = (T)components[k];
                }
            }
            return tsRet;

        }
        else
        {
            // This branch matches only exact names; startsWith and includeInactive have no effect
            // here.
            objs = Object.FindObjectsOfType(typeof(T));

            if (objs == null)
            {
                MonoBehaviour.print("no obj found " + typeof(T));
            }

            if (name != null)
            {
                //conto solo quelli col nome esatto
                for (k = 0; k < objs.Length; k++)
                {
                    if (!((objs[k] as Component).transform.name == name))
                        continue;
                    cont++;
                }

                tsRet = new T[cont];

                cont = 0;
                for (k = 0; k < objs.Length; k++)
                {
                    if (((objs[k] as Component).transform.name != name))
                        continue;

                    tsRet[cont++] = (T)objs[k];
                }
            }
            else
            {
                tsRet = new T[objs.Length];

                for (k = 0; k < objs.Length; k++)
                {
                    tsRet[k] = (T)objs[k];
                }
            }
            return tsRet;
        }
    }


}
