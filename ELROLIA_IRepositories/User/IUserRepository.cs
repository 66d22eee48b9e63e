/*
 * Declares user storage and account helpers. They cover hashing and encryption, login, logout and
 * login logs, and account creation, lookup, update and activation. They also cover existence
 * checks for username, employee number and email, and reads of cities, roles and files. The three
 * crypto helpers are synchronous, while the rest return tasks.
 */
using ELROLIA_Models.Global;
using ELROLIA_Models.User;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ELROLIA_IRepositories.User
{
    public interface IUserRepository
    {
        byte[] MD5Hash(string value);
        /// <summary>
        /// Encrypt takes a key, while Decrypt does not.
        /// </summary>
        string Encrypt(string stringToEncrypt, string key);
        string Decrypt(string encryptedString);
        Task<UserModel> Login(UserModel usr);
        Task<int> Logout(uint userid);
        Task<bool> AddUserLog(UserModel model);
        Task<bool> AddUser(UserModel model);
        Task<UserModel> GetByUserId(int userid);
        Task<bool> ChangePassword(UserModel model);
        Task<List<FileDetailsModel>> GetLocalFile();
        Task<List<UserModel>> GetAllUsers();
        Task<List<UserCityModel>> GetUserAssignedCities(int userid);
        Task<bool> IsUserExist(string username);
        Task<bool> IsEmpNoExist(string Emp_No);
        Task<bool> IsEmailExist(string email);
        Task<bool> UpdateUser(UserModel model);
        Task<bool> ActivateAccount(string guid);
        Task<bool> VerifyPincode(string pincode);
        Task<List<UserCityModel>> GetUserCities(int userid);
        Task<List<RoleModel>> GetUserRoles(int userid);
    }
}
