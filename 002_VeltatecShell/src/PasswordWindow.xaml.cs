using Veltatec.Shell.Properties;
using Veltatec.Shell.Tools;
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace Veltatec.Shell
{
    /// <summary>
    /// Interaction logic for PasswordWindow.xaml
    /// </summary>
    public partial class PasswordWindow : Window
    {
        #region Variables

        /// <summary>
        /// Empty until ShowDialog loads them; a missing appSettings key leaves null, which no
        /// computed hash equals.
        /// </summary>
        private string _pwdHashUser = "";
        private string _pwdHashAdmin = "";
        private string _curHashUser = "";
        private string _curHashAdmin = "";
        private string _curHashNewUser = "";
        private string _curHashNewAdmin = "";
        private AccessLevel _curLevel;

        #endregion Variables

        #region Properties

        /// <summary>
        /// Current level for this window
        /// </summary>
        public AccessLevel CurrentLevel
        {
            get { return _curLevel; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Class default constructor
        /// </summary>
        public PasswordWindow()
        {
            // The change section starts hidden and disabled; the checkbox is enabled only after
            // the current password matches.
            InitializeComponent();

            NewPasswordLabel.Visibility = Visibility.Collapsed;
            NewPasswordText.Visibility = Visibility.Collapsed;
            RepeatPasswordLabel.Visibility = Visibility.Collapsed;
            RepeatPasswordText.Visibility = Visibility.Collapsed;
            ChangePasswordButton.Visibility = Visibility.Collapsed;
            ChangePasswordButton.IsEnabled = false;
            ChangePasswordChkBox.IsChecked = false;
            ChangePasswordChkBox.IsEnabled = false;
            UnlockButton.IsEnabled = false;
        }

        /// <summary>
        /// Hides the base ShowDialog method
        /// </summary>
        /// <returns>True if the password is correct</returns>
        public new Boolean? ShowDialog()
        {
            // Get the hashed passwords from settings...
            _pwdHashUser = ConfigurationManager.AppSettings["UserPasswordHash"];
            // Read on every showing, so a hash saved and refreshed by an earlier change takes
            // effect here.
            _pwdHashAdmin = ConfigurationManager.AppSettings["AdminPasswordHash"];
            // Reset on each showing so an earlier unlock does not carry over.
            _curLevel = AccessLevel.None;

            // Set Focus on the current edit box so it's ready to take input...
            CurrentPasswordText.Focus();

            return base.ShowDialog();
        }

        #endregion Methods

        #region Control events

        /// <summary>
        /// Cancel button click event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">eventargs</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Handles the user input in the password box
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">eventargs</param>
        private void CurrentPasswordText_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _curHashUser = PasswordRules.GetHashString(CurrentPasswordText.Password, AccessLevel.User);
            _curHashAdmin = PasswordRules.GetHashString(CurrentPasswordText.Password, AccessLevel.Admin);

            // Rehashed with both salts on every keystroke, so the level follows the text as typed.
            if (_curHashUser == _pwdHashUser || _curHashAdmin == _pwdHashAdmin)
            {
                // When the text matches both stored hashes, User is chosen because it is tested
                // first.
                _curLevel = _curHashUser == _pwdHashUser ? AccessLevel.User : AccessLevel.Admin;
                UnlockButton.IsEnabled = true;
                ChangePasswordChkBox.IsEnabled = true;
            }
            else
            {
                _curLevel = AccessLevel.None;
                UnlockButton.IsEnabled = false;
                ChangePasswordChkBox.IsEnabled = false;
                // Unchecking fires the Unchecked handler, which collapses the new-password fields.
                ChangePasswordChkBox.IsChecked = false;
            }
        }

        /// <summary>
        /// Unlock button click event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">eventargs</param>
        private void UnlockButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal dialog; callers read CurrentLevel for the
            // granted level.
            if (_curLevel > AccessLevel.None)
            {
                DialogResult = true;
            }
        }

        /// <summary>
        /// new password text event to ensure the new password is not equal to the current
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">eventargs</param>
        private void NewPasswordText_PasswordChanged(object sender, RoutedEventArgs e)
        {
            _curHashNewUser = PasswordRules.GetHashString(NewPasswordText.Password, AccessLevel.User);
            _curHashNewAdmin = PasswordRules.GetHashString(NewPasswordText.Password, AccessLevel.Admin);

            // The new password must differ from both stored passwords, equal the repeat box and
            // pass complexity.
            if (_curLevel > AccessLevel.None
                && _curHashNewUser != _pwdHashUser
                && _curHashNewAdmin != _pwdHashAdmin
                && NewPasswordText.Password == RepeatPasswordText.Password
                && PasswordRules.CheckPasswordComplexity(NewPasswordText.Password))
            {
                ChangePasswordButton.IsEnabled = true;
            }
            else
            {
                ChangePasswordButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// repeat password text event to ensure the new password is not equal to the current and that the new password is typed correctly
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">eventargs</param>
        private void RepeatPasswordText_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Either box can complete the match, so both re-run the same check.
            NewPasswordText_PasswordChanged(sender, e);
        }

        /// <summary>
        /// Change button click event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">eventargs</param>
        private void ChangePasswordButton_Click(object sender, RoutedEventArgs e)
        {
            // Rechecks the same rules instead of relying only on the button's enabled state.
            if (_curLevel > AccessLevel.None
                && _curHashNewUser != _pwdHashUser
                && _curHashNewAdmin != _pwdHashAdmin
                && NewPasswordText.Password == RepeatPasswordText.Password
                && PasswordRules.CheckPasswordComplexity(NewPasswordText.Password))
            {
                // Writes the executable's config file and replaces only the unlocked level's hash,
                // salted for that level.
                var configuration = ConfigurationManager.OpenExeConfiguration((ConfigurationUserLevel.None));
                var newSetting = (_curLevel == AccessLevel.User) ? "UserPasswordHash" : "AdminPasswordHash";
                string error;
                ConfigurationHelper.SetConfigValue(configuration, newSetting, PasswordRules.GetHashString(NewPasswordText.Password, _curLevel), out error );
                // A non-empty error means the write failed; the dialog stays open and nothing is
                // refreshed.
                if (!string.IsNullOrEmpty(error))
                {
                    MessageBox.Show(error);
                }
                else
                {
                    // Drops the cached section so the next AppSettings read sees the new hash.
                    ConfigurationManager.RefreshSection("appSettings");
                    // A successful change also closes the dialog as unlocked at the current level.
                    DialogResult = true;
                }
            }
        }

        /// <summary>
        /// Unlock via Return key event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">eventargs</param>
        private void CurrentPasswordText_KeyUp(object sender, KeyEventArgs e)
        {
            // Return unlocks only once a level has been granted.
            if (e.Key == Key.Return && _curLevel > AccessLevel.None)
            {
                DialogResult = true;
            }
        }
        
        /// <summary>
        /// change password check event, open new fields
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">eventargs</param>
        private void ChangePasswordChkBox_Checked(object sender, RoutedEventArgs e)
        {
            NewPasswordLabel.Visibility = Visibility.Visible;
            NewPasswordText.Visibility = Visibility.Visible;
            RepeatPasswordLabel.Visibility = Visibility.Visible;
            RepeatPasswordText.Visibility = Visibility.Visible;
            ChangePasswordButton.Visibility = Visibility.Visible;
            NewPasswordText.Focus();
        }

        /// <summary>
        /// change password unchecked event, close new fields
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">eventargs</param>
        private void ChangePasswordChkBox_Unchecked(object sender, RoutedEventArgs e)
        {
            NewPasswordLabel.Visibility = Visibility.Collapsed;
            NewPasswordText.Visibility = Visibility.Collapsed;
            RepeatPasswordLabel.Visibility = Visibility.Collapsed;
            RepeatPasswordText.Visibility = Visibility.Collapsed;
            ChangePasswordButton.Visibility = Visibility.Collapsed;
        }

        #endregion Control events
    }
}
