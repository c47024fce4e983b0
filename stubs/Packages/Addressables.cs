// Stand-in for the Addressables package: no engine and no asset bundles here. A load gives a blank
// placeholder named by its key, because the art is missing.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public class AssetReference
    {
        [SerializeField] private string m_AssetGUID;

        public AssetReference() { }
        public AssetReference(string _strKey) { this.m_AssetGUID = _strKey; }

        public object RuntimeKey => this.m_AssetGUID;
        public bool RuntimeKeyIsValid() => !string.IsNullOrEmpty(this.m_AssetGUID);
    }

    public static class Addressables
    {
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(AssetReference _reference) where T : Object, new()
        {
            // Completes at once with a new T, unlike the package, whose load runs asynchronously.
            return new AsyncOperationHandle<T>(new T { name = (string)_reference.RuntimeKey });
        }

        public static void Release<T>(AsyncOperationHandle<T> _handle)
        {
            // Only marks the handle invalid; the package also drops a reference count.
            _handle.m_operation.m_bReleased = true;
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<T>
    {
        internal sealed class Operation
        {
            internal T m_result;
            internal bool m_bReleased;
        }

        internal readonly Operation m_operation;

        internal AsyncOperationHandle(T _result) { this.m_operation = new Operation { m_result = _result }; }

        public bool IsValid() => this.m_operation != null && !this.m_operation.m_bReleased;

        public T WaitForCompletion() => this.m_operation.m_result;
    }
}
