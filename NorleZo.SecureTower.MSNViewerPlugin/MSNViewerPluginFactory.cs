namespace NorleZo.SecureTower.MSNViewerPlugin {
    using System;
    using NorleZo.SecureTower.CommonInformation;
    using NorleZo.SecureTower.ViewerPluginInterface;

    /// <summary>Фабрика формата MSN.</summary>
    public class MSNViewerPluginFactory : IViewerPluginFactory {
        /// <summary>Иконка формата.</summary>
        public Uri Icon {
            get {
                return Images.Image16_Msn;
            }
        }

        /// <summary>Признак скрытого плагина.</summary>
        public bool IsHiddenPlugin {
            get {
                // Always reports this plugin as hidden.
                return true;
            }
        }

        /// <summary>Имя формата.</summary>
        public string Name {
            get {
                return "MSN Viewer plugin";
            }
        }

        /// <summary>Идентификатор формата.</summary>
        public string Id {
            // Id and Name return the same string.
            get {
                return "MSN Viewer plugin";
            }
        }

        /// <summary>Версия формата.</summary>
        public string Version {
            get {
                return string.Empty;
            }
        }

        /// <summary>Описание формата.</summary>
        public string Description {
            get {
                return string.Empty;
            }
        }

        /// <summary>Устанавливает менеджер координации работы плагинов.</summary>
        public void SetCoordinator(IManagersCoordinator managersCoordinator) {
            _managersCoordinator = managersCoordinator;
        }

        /// <summary>Определяет является ли указанный формат данные тем форматом, который принимает фабрика.</summary>
        public bool IsFormatAccepted(string dataFormat) {
            // Case-insensitive match against AcceptedFormat, the same field that the viewer's
            // AcceptedFormat returns.
            return string.Compare(dataFormat, AcceptedFormat, true) == 0;
        }

        /// <summary>Создает интерфейс просмотра соответсвующего формата.</summary>
        public IViewerPlugin CreateViewer() {
            // SetCoordinator must be called first, because the viewer constructor reads
            // CommandsManager from the coordinator and fails on null.
            return new MSNViewerPlugin(_managersCoordinator);
        }

        /// <summary>Accepted format.</summary>
        public static string AcceptedFormat = InternalViewerFormats.Msn;

        private IManagersCoordinator _managersCoordinator;
    }
}
