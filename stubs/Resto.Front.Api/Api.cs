// STAND-IN: the restaurant front's plugin API, which no registry serves. Only the types and
// members that the BioCheck plugin calls, with the host's behaviour played by InMemoryFront.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Screens;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        public static IOperationService Operations { get; set; }
        public static INotificationService Notifications { get; set; }
        public static IIntegrationService Integration { get; set; }
        public static ILicensingService Licensing { get; set; }
    }

    public interface IOperationService
    {
        ITerminal GetHostTerminal();
        IRestaurant GetHostRestaurant();
        IHostTerminalSettings GetHostTerminalSettings();
        IDisposable AddButtonToPluginsMenu(string caption, Action<Tuple<IViewManager>> callback);
        IEnumerable<IRole> GetRoles();
        IReadOnlyList<IUser> GetUsers(bool includeDeleted);
        IUser GetCurrentUser();
        IUser GetUserById(Guid id);
        IReadOnlyList<IRole> GetUserRoles(IUser user);
        ICredentials GetCredentials();
        void OpenPersonalSession(ICredentials credentials, IRole role, IUser user);
        void ClosePersonalSession(ICredentials credentials, IUser user);
        /// <summary>
        /// Shows a message in the front's notification area.
        /// </summary>
        void AddNotificationMessage(string message, string source, NotificationKind kind);
    }

    public enum NotificationKind
    {
        Info,
        Warning,
        Error
    }

    public static class OperationArgumentExtensions
    {
        public static IReadOnlyList<IRole> GetUserRoles(IUser user) => PluginContext.Operations.GetUserRoles(user);
    }

    public interface INotificationService
    {
        /// <summary>
        /// Item1 is the new culture.
        /// </summary>
        IObservable<Tuple<CultureInfo>> CurrentCultureChanged { get; }
        IObservable<IScreen> ScreenChanged { get; }
    }

    public interface IIntegrationService
    {
        string GetConfigsDirectoryPath();
        string GetApplicationVersion();
    }

    public interface ILicensingService
    {
        IPluginLicenseSlot AcquireSlot(int moduleId, Guid slotId);
    }

    public interface IPluginLicenseSlot : IDisposable
    {
    }
}

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}

namespace Resto.Front.Api.Data.Common
{
    public interface IHostTerminalSettings
    {
        CultureInfo Culture { get; }
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface ICurrency
    {
        string IsoName { get; }
    }

    public interface IRestaurant
    {
        string BraratroUid { get; }
        string Name { get; }
        string CompanyName { get; }
        long CrmId { get; }
        string LegalName { get; }
        ICurrency Currency { get; }
        bool UsePersonalRoles { get; }
    }
}

namespace Resto.Front.Api.Data.Security
{
    public enum UserType
    {
        Regular,
        ExternalIass,
        Guest
    }

    public interface IUser
    {
        Guid Id { get; }
        string Name { get; }
        string Card { get; }
        string Code { get; }
        UserType Type { get; }
        bool IsSessionOpen { get; }
        bool AssignedToCurrentDepartment { get; }
    }

    public interface IRole
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface ICredentials
    {
        IUser User { get; }
    }
}

namespace Resto.Front.Api.Data.Screens
{
    public interface IScreen
    {
    }
}

namespace Resto.Front.Api.Data.View
{
    public enum ButtonWidth
    {
        Wide
    }

    public interface IInputDialogResult
    {
    }

    public class StringInputDialogResult : IInputDialogResult
    {
        public StringInputDialogResult(string result)
        {
            Result = result;
        }

        public string Result { get; }
    }
}

namespace Resto.Front.Api.UI
{
    using Resto.Front.Api.Data.View;

    public interface IViewManager
    {
        /// <summary>
        /// The chosen item's index, or -1 when closed without a choice.
        /// </summary>
        int ShowChooserPopup(string title, List<string> items, int selectedIndex, ButtonWidth buttonWidth, string cancelCaption);
        /// <summary>
        /// The credentials of a user holding the permission, or null.
        /// </summary>
        ICredentials ShowCheckPermissionPopup(string permissionCode);
        void ShowErrorPopup(string message);
        IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText);
        IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText, bool isMultiline, int maxLength, bool capitalize, bool isPassword, bool enableBarcode, bool enableCardReader, string okCaption, string cancelCaption);
        string ShowKeyboard(string title, string initialText, bool isMultiline, int maxLength, bool capitalize, bool isPassword, string okCaption, string cancelCaption);
        bool ShowOkCancelPopup(string title, string message);
    }
}
