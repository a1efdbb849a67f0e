namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    
    /// <summary>
    /// Register model
    /// </summary>
    public partial class RegisterBindingModel
    {
        /// <summary>
        /// Initializes a new instance of the RegisterBindingModel class.
        /// </summary>
        public RegisterBindingModel()
        {
          // With no CustomInit body, UserName and Password are null here, so Validate fails until
          // both are set.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the RegisterBindingModel class.
        /// </summary>
        /// <param name="userName">The user's username</param>
        /// <param name="password">The user's password, must be 6-100
        /// characters long</param>
        /// <param name="confirmPassword">Password confirmation</param>
        public RegisterBindingModel(string userName, string password, string confirmPassword = default(string))
        {
            // ConfirmPassword is optional and never compared with Password here.
            UserName = userName;
            Password = password;
            ConfirmPassword = confirmPassword;
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets the user's username
        /// </summary>
        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the user's password, must be 6-100 characters long
        /// </summary>
        [JsonProperty(PropertyName = "Password")]
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets password confirmation
        /// </summary>
        [JsonProperty(PropertyName = "ConfirmPassword")]
        public string ConfirmPassword { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // UserName must not be null, but an empty username passes, since only null is
            // rejected.
            if (UserName == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "UserName");
            }
            if (Password == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Password");
            }
            // This condition is always true after the previous throw, so the length rules apply to
            // every password that reaches this point.
            if (Password != null)
            {
                // The limits are inclusive: a 6-character or 100-character password passes, 5
                // fails MinLength and 101 fails MaxLength.
                if (Password.Length > 100)
                {
                    throw new ValidationException(ValidationRules.MaxLength, "Password", 100);
                }
                // The maximum is tested before the minimum, so the order only decides which rule a
                // failing password reports.
                if (Password.Length < 6)
                {
                    throw new ValidationException(ValidationRules.MinLength, "Password", 6);
                }
            }
        }
    }
}
