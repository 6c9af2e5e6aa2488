using System.Collections.Generic;

namespace ScopeGUI.Services
{
    public class ServiceManager
    {
        /*! Méthode qui ajoute un service dans le dictionnaire "Services"
         * @param (object) concreteService : Service à ajouter au ServiceManager
         * */
        public void RegisterService<T>(object concreteService)
        {
            // Keys are the simple type name, so same-named types from different namespaces share
            // one entry.
            if (this.services.ContainsKey(typeof(T).Name))
            {
                // Replacing accepts null and stores it; a null for a new key is ignored.
                this.services[typeof(T).Name] = concreteService;
            }
            else
            {
                if (concreteService != null)
                {
                    this.services.Add(typeof(T).Name, concreteService);
                }
            }
        }

        /*! Méthode qui retourne un service du dictionnaire "Services"
         * @param T : typage du service demandé          
         * @return (T) : Service contenu dans le dictionnaire
         * */
        public T GetService<T>()
        {
            if (!this.services.ContainsKey(typeof(T).Name))
            {
                return default(T);
            }
            else
            {
                // Throws InvalidCastException if the stored object is not a T.
                return (T)this.services[typeof(T).Name];
            }
        }

        internal void UnRegisterServices()
        {
            if (services != null)
            {
                services.Clear();
            }
        }

        private readonly Dictionary<string, object> services = new Dictionary<string, object>();
    }
}
