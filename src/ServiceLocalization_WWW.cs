/*
 * Implements IServiceLocalization with an empty constructor, leaving Localization.language
 * unchanged.
 */
using UnityEngine;

namespace MiroLor.Blitz
{
    public class ServiceLocalization_WWW : IServiceLocalization
    {
        public ServiceLocalization_WWW()
        {
            
        }
    }
}
